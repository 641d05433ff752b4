enumextension 50100 "Sample Base Kind Ext" extends "Base Kind"
{
    value(50100; Sample)
    {
        Caption = 'Sample';
    }
}

tableextension 50100 "Sample Base Item Ext" extends "Base Item"
{
    fields
    {
        field(50100; "Sample Customer No."; Code[20])
        {
            Caption = 'Sample Customer No.';
            TableRelation = "Sample Customer";
        }
    }
}

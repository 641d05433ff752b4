reportextension 50100 "Sample Base Item List Ext" extends "Base Item List"
{
    dataset
    {
        add(BaseItem)
        {
            column(SampleCustomerNo; "Sample Customer No.") { }
        }
    }
}

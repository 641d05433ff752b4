pageextension 50100 "Sample Base Item Card Ext" extends "Base Item Card"
{
    layout
    {
        addafter(Description)
        {
            field("Sample Customer No."; Rec."Sample Customer No.")
            {
                ApplicationArea = All;
            }
        }
    }

    actions
    {
        addlast(Processing)
        {
            action(OpenSampleCustomer)
            {
                Caption = 'Open Sample Customer';
                RunObject = page "Sample Customer Card";
            }
        }
    }
}

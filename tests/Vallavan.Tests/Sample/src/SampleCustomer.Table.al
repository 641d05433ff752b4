table 50100 "Sample Customer"
{
    Caption = 'Sample Customer';
    DataClassification = CustomerContent;

    fields
    {
        field(1; "No."; Code[20])
        {
            Caption = 'No.';
        }
        field(2; Name; Text[100])
        {
            Caption = 'Name';
        }
        field(3; "Item No."; Code[20])
        {
            Caption = 'Item No.';
            TableRelation = "Base Item"."No.";
        }
        field(4; Status; Enum "Sample Status")
        {
            Caption = 'Status';
        }
        field(5; "Order Count"; Integer)
        {
            Caption = 'Order Count';
            FieldClass = FlowField;
            CalcFormula = count("Sample Order" where("Customer No." = field("No.")));
        }
    }

    keys
    {
        key(PK; "No.")
        {
            Clustered = true;
        }
        key(ByName; Name) { }
    }

    fieldgroups
    {
        fieldgroup(DropDown; "No.", Name) { }
    }

    trigger OnInsert()
    begin
        if Name = '' then
            Name := "No.";
    end;
}

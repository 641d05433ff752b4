table 50101 "Sample Order"
{
    Caption = 'Sample Order';

    fields
    {
        field(1; "Order No."; Code[20]) { }
        field(2; "Customer No."; Code[20])
        {
            TableRelation = "Sample Customer";
        }
        field(3; Amount; Decimal) { }
    }

    keys
    {
        key(PK; "Order No.") { }
    }
}

xmlport 50100 "Sample Customers"
{
    Caption = 'Sample Customers';

    schema
    {
        textelement(Customers)
        {
            tableelement(SampleCustomer; "Sample Customer")
            {
                fieldattribute(No; SampleCustomer."No.") { }
                fieldelement(Name; SampleCustomer.Name) { }
            }
        }
    }
}

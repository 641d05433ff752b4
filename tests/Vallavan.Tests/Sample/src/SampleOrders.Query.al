query 50100 "Sample Orders"
{
    QueryType = Normal;

    elements
    {
        dataitem(SampleCustomer; "Sample Customer")
        {
            column(CustomerNo; "No.") { }
            column(Name; Name) { }
            dataitem(SampleOrder; "Sample Order")
            {
                DataItemLink = "Customer No." = SampleCustomer."No.";
                column(Amount; Amount)
                {
                    Method = Sum;
                }
            }
        }
    }
}

report 50100 "Sample Customer List"
{
    Caption = 'Sample Customer List';
    UsageCategory = ReportsAndAnalysis;
    ApplicationArea = All;
    DefaultRenderingLayout = Rdlc;

    dataset
    {
        dataitem(SampleCustomer; "Sample Customer")
        {
            column(No; "No.") { }
            column(Name; Name)
            {
                IncludeCaption = true;
            }
            dataitem(SampleOrder; "Sample Order")
            {
                DataItemLink = "Customer No." = field("No.");
                column(Amount; Amount) { }
            }
        }
    }

    requestpage
    {
        layout
        {
            area(Content)
            {
                field(ShowDetails; ShowDetails)
                {
                    Caption = 'Show Details';
                }
            }
        }
    }

    rendering
    {
        layout(Rdlc)
        {
            Type = RDLC;
            LayoutFile = 'SampleCustomerList.rdl';
        }
    }

    labels
    {
        TitleLbl = 'Customers';
    }

    var
        ShowDetails: Boolean;
}

page 50100 "Sample Customer Card"
{
    Caption = 'Sample Customer Card';
    PageType = Card;
    SourceTable = "Sample Customer";
    UsageCategory = Administration;
    ApplicationArea = All;

    layout
    {
        area(Content)
        {
            group(General)
            {
                Caption = 'General';
                field("No."; Rec."No.") { }
                field(Name; Rec.Name) { }
                field(Status; Rec.Status) { }
            }
        }
    }

    actions
    {
        area(Processing)
        {
            action(Post)
            {
                Caption = 'Post';
                trigger OnAction()
                var
                    SampleManagement: Codeunit "Sample Management";
                begin
                    SampleManagement.PostCustomer(Rec);
                end;
            }
        }
    }

    views
    {
        view(Blocked)
        {
            Caption = 'Blocked';
            Filters = where(Status = const(Blocked));
        }
    }
}

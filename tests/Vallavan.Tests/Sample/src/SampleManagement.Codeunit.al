codeunit 50100 "Sample Management"
{
    var
        PostedCount: Integer;

    procedure PostCustomer(var SampleCustomer: Record "Sample Customer")
    var
        SampleOrder: Record "Sample Order";
        SampleHelper: Codeunit SampleHelper;
        Total: Decimal;
        NothingToPostErr: Label 'Nothing to post for %1.', Comment = '%1 = customer number';
    begin
        SampleOrder.SetRange("Customer No.", SampleCustomer."No.");
        if not SampleOrder.FindSet() then
            Error(NothingToPostErr, SampleCustomer."No.");
        repeat
            Total += SampleOrder.Amount;
            SampleOrder.Delete();
        until SampleOrder.Next() = 0;
        SampleCustomer.Status := SampleCustomer.Status::Posted;
        SampleCustomer.Modify();
        PostedCount := PostedCount + 1;
        SampleHelper.WriteLog(SampleCustomer."No.", Total);
        Commit();
    end;

    [Scope('OnPrem')]
    procedure ResetCounters()
    begin
        PostedCount := 0;
    end;

    internal procedure CountOrders(CustomerNo: Code[20]) Result: Integer
    var
        SampleOrder: Record "Sample Order";
        i: Integer;
    begin
        SampleOrder.SetRange("Customer No.", CustomerNo);
        Result := SampleOrder.Count();
        for i := 1 to Result do
            if i mod 2 = 0 then
                exit(Result);
        case Result of
            0:
                exit(0);
            1, 2:
                Result := 1 + 2 * 3;
            else
                Result := -Result;
        end;
    end;

    local procedure CreateOrder(CustomerNo: Code[20]; Amount: Decimal)
    var
        SampleOrder: Record "Sample Order";
    begin
        SampleOrder.Init();
        SampleOrder."Customer No." := CustomerNo;
        SampleOrder.Amount := Amount;
        SampleOrder.Insert(true);
        while Amount > 100 do
            Amount := Amount / 2;
    end;

    [EventSubscriber(ObjectType::Table, Database::"Sample Customer", 'OnAfterInsertEvent', '', false, false)]
    local procedure OnAfterInsertCustomer(var Rec: Record "Sample Customer")
    begin
        CreateOrder(Rec."No.", 0);
    end;
}

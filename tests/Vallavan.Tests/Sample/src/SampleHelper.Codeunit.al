codeunit 50101 SampleHelper
{
    procedure WriteLog(CustomerNo: Code[20]; Total: Decimal)
    var
        SampleManagement: Codeunit "Sample Management";
    begin
        if Total = 0 then
            SampleManagement.ResetCounters()
        else
            Message('%1 posted: %2', CustomerNo, Total);
    end;
}

codeunit 50102 "Sample Mail Notifier" implements "Sample Notifier"
{
    procedure Notify(Message: Text)
    begin
        Message(Message);
    end;
}

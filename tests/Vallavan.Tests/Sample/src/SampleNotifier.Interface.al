interface "Sample Notifier"
{
    procedure Notify(Message: Text);
}

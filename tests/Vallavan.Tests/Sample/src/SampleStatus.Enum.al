enum 50100 "Sample Status"
{
    Extensible = true;

    value(0; Open)
    {
        Caption = 'Open';
    }
    value(1; Posted)
    {
        Caption = 'Posted';
    }
    value(2; Blocked)
    {
        Caption = 'Blocked';
    }
}

permissionset 50100 "Sample Permissions"
{
    Assignable = true;
    Caption = 'Sample Permissions';
    Permissions =
        tabledata "Sample Customer" = RIMD,
        tabledata "Sample Order" = RIMD,
        codeunit "Sample Management" = X;
}

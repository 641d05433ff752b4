permissionsetextension 50100 "Sample Base Permissions Ext" extends "Base Permissions"
{
    Permissions = page "Sample Customer Card" = X;
}

profile "Sample Profile"
{
    Caption = 'Sample Profile';
    RoleCenter = "Base Role Center";
    Customizations = "Sample Card Customization";
}

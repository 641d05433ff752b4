pagecustomization "Sample Card Customization" customizes "Sample Customer Card"
{
    layout
    {
        modify(Status)
        {
            Visible = false;
        }
    }
}

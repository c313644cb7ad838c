namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// The kind of a conversation. A dialog with one user goes under three names across the code
    /// (Dialog, User, General); they are one value, so an id made under one name matches a check
    /// made under another.
    /// </summary>
    public enum ConvType
    {
        Dialog,
        Chat,
        Email,
        User = Dialog,
        General = Dialog
    }
}

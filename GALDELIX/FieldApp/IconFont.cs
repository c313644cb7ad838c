/*
 * Keeps the icon glyphs as string constants, so pages and the app's icons can name an icon instead
 * of writing its character. Each value is one escaped character. It draws as its icon only where
 * the text's font family is the icon font.
 */
namespace IconPicker;

/// <summary>
/// FontAwesome (solid) glyphs used by the App's icons and the pages, each under its icon's name.
/// </summary>
public static class IconFont
{
    /// <summary>
    /// Being const, a value is copied into each place that reads it, so changing one here reaches
    /// another assembly only after that assembly is rebuilt.
    /// </summary>
    public const string House = "\uf015";
    public const string Calculator = "\uf1ec";
    public const string Database = "\uf1c0";
    public const string Camera = "\uf030";
    public const string Images = "\uf302";
    public const string Server = "\uf233";
    public const string Check = "\uf00c";
    public const string FolderOpen = "\uf07c";
    public const string Plus = "\uf067";
    public const string Minus = "\uf068";
    public const string RotateLeft = "\uf2ea";
    public const string RotateRight = "\uf2f9";
    public const string EllipsisVertical = "\uf142";
    public const string Trash = "\uf1f8";
    public const string PenToSquare = "\uf044";
    public const string List = "\uf03a";
    public const string ChevronLeft = "\uf053";
    public const string ChevronRight = "\uf054";
    public const string LocationDot = "\uf3c5";
    public const string Microphone = "\uf130";
    public const string Play = "\uf04b";
    public const string Xmark = "\uf00d";
}

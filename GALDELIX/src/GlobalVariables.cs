/*
 * Keeps app-wide settings as static properties. IPvalue, Loginvalue, Passvalue and ConStr read and
 * write Preferences on every access, so they persist across launches and return an empty string
 * until first set; dbPath is cached in a field and written through on set; dbName lives only in
 * memory.
 */
namespace GALDELIX;
public static class GlobalVariables
{
    private const  string DbPathKey = "dbPath";
    /// <summary>
    /// Loaded once when the class is first used; with no saved value, the path is the Documents
    /// folder plus DataBase.
    /// </summary>
    private static string _dbPath = Preferences.Get(DbPathKey, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DataBase"));
    public static string dbPath
    {
        get { return _dbPath; }
        set
        {
            _dbPath = value;
            Preferences.Set(DbPathKey, _dbPath);
        }
    }

    public static string dbName { get; set; } = "base.SQLite";

    public static string IPvalue
    {
        get => Preferences.Get("IPvalue", string.Empty);
        set => Preferences.Set("IPvalue", value);
    }
    public static string Loginvalue
    {
        get => Preferences.Get("Loginvalue", string.Empty);
        set => Preferences.Set("Loginvalue", value);
    }
    public static string Passvalue
    {
        get => Preferences.Get("Passvalue", string.Empty);
        set => Preferences.Set("Passvalue", value);
    }
    public static string ConStr
    {
        get => Preferences.Get("ConStr", string.Empty);
        set => Preferences.Set("ConStr", value);
    }
}

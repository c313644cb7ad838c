using System.Data.Common;
using System.Diagnostics;
using Microsoft.Data.Sqlite;
using MySqlConnector;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace GALDELIX.FieldApp.Tests;

/// <summary>
/// A user of the field app: a home folder of its own, where each run of stubs/MauiHost keeps the
/// databases (Documents/DataBase) and the preferences.
/// </summary>
public sealed class FieldHost : IDisposable
{
#if DEBUG
    const string Configuration = "Debug";
#else
    const string Configuration = "Release";
#endif

    public string Home { get; } = Directory.CreateTempSubdirectory("galdelix-").FullName;

    public string DataBase => Path.Combine(Home, "Documents", "DataBase");

    public static string Root
    {
        get
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "GALDELIX.slnx")))
                dir = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(dir));
            return dir;
        }
    }

    /// <summary>Starts the app, types the commands, quits, and returns what it printed.</summary>
    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs", "MauiHost", "bin", Configuration, "net10.0", "MauiHost.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["HOME"] = Home;
        start.Environment["LC_ALL"] = "C.UTF-8";
        foreach (var xdg in new[] { "XDG_DATA_HOME", "XDG_CONFIG_HOME", "XDG_CACHE_HOME", "XDG_DOCUMENTS_DIR" })
            start.Environment.Remove(xdg);
        using var host = Process.Start(start);
        var output = host.StandardOutput.ReadToEndAsync();
        var errors = host.StandardError.ReadToEndAsync();
        foreach (var command in commands.Append("quit"))
            host.StandardInput.WriteLine(command);
        host.StandardInput.Close();
        Assert.True(host.WaitForExit(120_000), "the host did not quit");
        return output.Result + errors.Result;
    }

    /// <summary>The server page's fields for the test user that .ci/mariadb adds, saved.</summary>
    public static readonly string[] Connect =
        ["open Подключение БД", "set ipEntry 127.0.0.1", "set loginEntry test", "set passwEntry test", "click Сохранить"];

    const string Server = "Server=127.0.0.1;Port=3311;Database=user100000_photo;User ID=user100000_test;Password=test;";

    public static void ServerSql(string sql, params (string, object)[] values) => Execute(new MySqlConnection(Server), sql, values);

    public static List<string> ServerTables() => ServerRows("SHOW TABLES").Select(r => (string)r[0]).ToList();

    public static List<object[]> ServerRows(string sql) => Read(new MySqlConnection(Server), sql);

    /// <summary>Leaves the test database without tables.</summary>
    public static void ClearServer()
    {
        foreach (var table in ServerTables())
            ServerSql($"DROP TABLE `{table}`");
    }

    /// <summary>A copy of the app's template database in the database folder.</summary>
    public string NewBase(string name)
    {
        Directory.CreateDirectory(DataBase);
        var path = Path.Combine(DataBase, name);
        File.Copy(Path.Combine(Root, "GALDELIX", "FieldApp", "base.SQLite"), path);
        return path;
    }

    public static void Sql(string db, string sql, params (string, object)[] values) => Execute(Local(db), sql, values);

    public static List<object[]> Rows(string db, string sql) => Read(Local(db), sql);

    static SqliteConnection Local(string db) => new("Data Source=" + db + ";Pooling=False");

    /// <summary>Runs one statement with named values on the server or a local base, then closes it.</summary>
    static void Execute(DbConnection connection, string sql, (string, object)[] values)
    {
        using (connection)
        {
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in values)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = name;
                parameter.Value = value;
                command.Parameters.Add(parameter);
            }
            command.ExecuteNonQuery();
        }
    }

    /// <summary>Every row a query gives, as arrays of its columns.</summary>
    static List<object[]> Read(DbConnection connection, string sql)
    {
        using (connection)
        {
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            using var reader = command.ExecuteReader();
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return rows;
        }
    }

    /// <summary>A one-colour JPEG of the given size in the home folder.</summary>
    public string Jpeg(string name, int width, int height)
    {
        var path = Path.Combine(Home, name);
        using var image = new Image<Rgb24>(width, height, new Rgb24(200, 40, 40));
        image.SaveAsJpeg(path);
        return path;
    }

    public void Dispose() => Directory.Delete(Home, true);
}

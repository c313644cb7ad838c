/*
 * A MAUI page that edits, tests and saves MySQL connection details in GlobalVariables, then syncs
 * the bPhoto table of every local *.SQLite file in GlobalVariables.dbPath with a matching server
 * table. A sync first copies the packaged base.SQLite for each server table of the current login
 * that has no local file yet. It then reads the srvData table once and processes each file on a
 * worker thread. For each Id, whichever side has the later DateU overwrites the other. Work on
 * worker threads reaches the log label and progress bar only through MainThread calls.
 */
using Microsoft.Data.Sqlite;
using MySqlConnector;
using Microsoft.Maui.ApplicationModel;
using System.Net;
using Microsoft.Maui.Storage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALDELIX;

public partial class BDConnect : ContentPage
{
    /// <summary>
    /// Ind to DateU map from srvData, refreshed by each OnSyncClicked run before any file is
    /// processed.
    /// </summary>
    private Dictionary<string, DateTime> serverData;
    public BDConnect()
    {
        // The entries are prefilled from GlobalVariables, so saved values reappear when the page
        // is opened again.
        InitializeComponent();
        ipEntry.Text = GlobalVariables.IPvalue;
        loginEntry.Text = GlobalVariables.Loginvalue;
        passwEntry.Text = GlobalVariables.Passvalue;
    }
    void OnIpTextChanged(object sender, TextChangedEventArgs e)
    {
        var entry = (Entry)sender;
        string ipText = entry.Text;
        bool isValidIp = IsValidIp(ipText);
        // Only the colour changes: an address that IPAddress.TryParse rejects (for example "abc")
        // is shown red but is still accepted by the test and save handlers.
        entry.TextColor = isValidIp ? Colors.Blue : Colors.Red;
    }
    bool IsValidIp(string ip)
    {
        return IPAddress.TryParse(ip, out _);
    }
    /// <summary>
    /// Tests the values typed in the entries, not the saved ones, and enables the sync button only
    /// after a successful open. Sync itself reads GlobalVariables.ConStr, so the values must also
    /// be saved.
    /// </summary>
    async void OnCheckConnectionClicked(object sender, EventArgs e)
    {
        string ip = ipEntry.Text?.Trim();
        string login = loginEntry.Text?.Trim();
        // The password is not trimmed, so its surrounding spaces are kept, but one made only of
        // whitespace is still rejected below.
        string pass = passwEntry.Text;
        if (string.IsNullOrWhiteSpace(ip) ||
            string.IsNullOrWhiteSpace(login) ||
            string.IsNullOrWhiteSpace(pass))
        {
            await DisplayAlert("Тест подключения", "Заполните все поля", "Ок");
            btnSunc.IsEnabled = false;
            return;
        }
        // The database name and port are fixed, and the login gets the user100000_ prefix: login
        // "ivan" connects as User ID=user100000_ivan.
        string conStr = $"Server={ip};Database=user100000_photo;User ID=user100000_{login};Password={pass};Port=3311;";
        try
        {
            // The using block disposes the connection, so a successful test leaves no connection
            // open.
            using (var connection = new MySqlConnection(conStr))
            {
                await connection.OpenAsync();
                if (connection.State == System.Data.ConnectionState.Open)
                    btnSunc.IsEnabled = true;
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Тест подключения", "Ошибка подключения: " + ex.Message, "Ок");
            btnSunc.IsEnabled = false;
        }
    }
    async void OnSaveConnectionClicked(object sender, EventArgs e)
    {
        string ip = ipEntry.Text?.Trim();
        string login = loginEntry.Text?.Trim();
        string pass = passwEntry.Text;
        if (string.IsNullOrWhiteSpace(ip) ||
            string.IsNullOrWhiteSpace(login) ||
            string.IsNullOrWhiteSpace(pass))
        {
            await DisplayAlert("Сохранение строки подключения", "Заполните все поля", "Ок");
            btnSunc.IsEnabled = false;
            return;
        }
        // IP and login are stored trimmed. The resulting string matches the one built in
        // OnCheckConnectionClicked, so a tested connection behaves the same after saving.
        GlobalVariables.IPvalue = ip;
        GlobalVariables.Loginvalue = login;
        GlobalVariables.Passvalue = pass;
        GlobalVariables.ConStr = $"Server={ip};Database=user100000_photo;User ID=user100000_{login};Password={pass};Port=3311;";
        await DisplayAlert("Сохранить", "Данные успешно сохранены", "Ок");
    }
    void OnClearConnectionClicked(object sender, EventArgs e)
    {
        // Only the stored values are reset. The entry texts and the sync button state stay as they
        // are.
        GlobalVariables.IPvalue = string.Empty;
        GlobalVariables.Loginvalue = string.Empty;
        GlobalVariables.Passvalue = string.Empty;
        GlobalVariables.ConStr = string.Empty;
    }
    /// <summary>
    /// The order matters: log clear, creation of missing local files, file listing, server read,
    /// then one file at a time. A failure at any step shows an alert and skips the remaining steps,
    /// and the button is re-enabled afterwards in both cases.
    /// </summary>
    async void OnSyncClicked(object sender, EventArgs e)
    {
        btnSunc.IsEnabled = false; // блокируем кнопку
        try
        {
            await ClearLogAsync();
            await SyncTableFilesAsync($"{GlobalVariables.ConStr}", $"{GlobalVariables.dbPath}");
            // The listing is taken after SyncTableFilesAsync, so files created for new server
            // tables are included in this run.
            var files = Directory.GetFiles($"{GlobalVariables.dbPath}", "*.SQLite");
            // один запрос к серверу
            serverData = await Task.Run(() => GetServerData());
            progressBarSync.Progress = 0;
            int totalToSync = 0;
            int fileCount = files.Length;
            for (int i = 0; i < fileCount; i++)
            {
                var file = files[i];
                AppendLog($"Проверяю файл: {Path.GetFileName(file)}");
                // The synchronous ADO.NET calls in SyncFile run through Task.Run to keep the UI
                // thread free. This is why AppendLog and UpdateProgress marshal to the main
                // thread.
                int rowsToSync = await Task.Run(() => SyncFile(file, serverData));
                totalToSync += rowsToSync;
                // SyncFile also moves the bar row by row from 0 to 1 within each file. This call
                // then sets it to the file fraction: with 4 files, 0.25 after the first one.
                UpdateProgress((double)(i + 1) / fileCount);
                AppendLog($"Файл: {Path.GetFileName(file)}: синхронизировано {rowsToSync} строк.");
                AppendLog("");
            }
            AppendLog($"Всего синхронизировано: {totalToSync} строк");
        }
        catch (Exception ex)
        {
            await DisplayAlert("Синхронизация", "Ошибка синхронизации: " + ex.Message, "Ок");
        }
        btnSunc.IsEnabled = true; // возвращаем после окончания
    }
    /// <summary>
    /// Creates a local file from the packaged template for each server table named with the current
    /// login and an underscore. Existing files are never overwritten.
    /// </summary>
    async Task SyncTableFilesAsync(string connectionString, string folderPath)
    {
        Directory.CreateDirectory(folderPath);
        var tableNames = new List<string>();
        using (var connection = new MySqlConnection(connectionString))
        {
            await connection.OpenAsync();
            using (var cmd = new MySqlCommand("SHOW TABLES;", connection))
            using (var reader = await cmd.ExecuteReaderAsync())
            {
                while (await reader.ReadAsync())
                {
                    string tableName = reader.GetString(0);
                    // Only the tables of the current user, as AddBD lists them.
                    if (tableName.StartsWith(GlobalVariables.Loginvalue + "_", StringComparison.Ordinal))
                        tableNames.Add(tableName);
                }
            }
        }
        foreach (var tableName in tableNames)
        {
            // The login prefix is stripped for the file name: with login "ivan", table "ivan_trip"
            // becomes trip.SQLite. SyncFile later rebuilds the same table name from that file
            // name.
            string filePath = Path.Combine(folderPath, tableName.Substring($"{GlobalVariables.Loginvalue}_".Length) + ".SQLite");
            if (!File.Exists(filePath))
            {
                using (Stream fileStream = await FileSystem.OpenAppPackageFileAsync("base.SQLite"))
                {
                    using (var outputStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        await fileStream.CopyToAsync(outputStream);
                        AppendLog($"Создана локальная таблица {filePath}");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns how many rows were uploaded or downloaded for one file, and returns 0 when the file
    /// has no bPhoto table. Both sides are read fully into memory before any writes.
    /// </summary>
    int SyncFile(string file, Dictionary<string, DateTime> serverData)
    {
        // Upserts one local row: it counts rows with the same Ind, then runs UPDATE or INSERT.
        // Exceptions are caught here, so the caller's loop goes on to the next row.
        void UploadToServer(MySqlConnection serverConn, string tableName, Dictionary<string, object> row)
        {
            try
            {
                var checkCmd = new MySqlCommand($"SELECT COUNT(*) FROM `{tableName}` WHERE Ind = @id", serverConn);
                // The local row uses the column name Id, while the server column is Ind.
                checkCmd.Parameters.AddWithValue("@id", row["Id"]);
                string sql = Convert.ToInt32(checkCmd.ExecuteScalar()) > 0 ? $@"UPDATE `{tableName}` SET
            Imya=@Imya, SmallPhoto=@SmallPhoto, Photo=@Photo, Opisanie=@Opisanie, Coord=@Coord,
            Voice=@Voice, DateC=@DateC, DateU=@DateU, UMedia=@UMedia, UText=@UText
            WHERE Ind=@Id" : $@"INSERT INTO `{tableName}`
            (Ind, Imya, SmallPhoto, Photo, Opisanie, Coord, Voice, DateC, DateU, UMedia, UText)
            VALUES
            (@Id, @Imya, @SmallPhoto, @Photo, @Opisanie, @Coord, @Voice, @DateC, @DateU, @UMedia, @UText)";
                using (var cmd = new MySqlCommand(sql, serverConn))
                {
                    cmd.Parameters.AddWithValue("@Id", row["Id"]);
                    cmd.Parameters.AddWithValue("@Imya", row["Imya"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@SmallPhoto", row["SmallPhoto"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Photo", row["Photo"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Opisanie", row["Opisanie"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Coord", row["Coord"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@Voice", row["Voice"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@DateC", row["DateC"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@DateU", row["DateU"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@UMedia", row["UMedia"] ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@UText", row["UText"] ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Ошибка отправки на сервер", ex.Message, "Ok");
            }
        }

        int syncedCount = 0;
        using (var conn = new SqliteConnection($"Data Source={file};Mode=ReadWrite;"))
        {
            conn.Open();
            using (var check = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name='bPhoto';", conn))
                if (check.ExecuteScalar() == null)
                    return 0;

            var localData = new Dictionary<string, (DateTime, Dictionary<string, object>)>();
            using (var cmd = new SqliteCommand("SELECT * FROM bPhoto", conn))
            using (var rdr = cmd.ExecuteReader())
                while (rdr.Read())
                {
                    string id = rdr["Id"].ToString();
                    // A NULL or unparsable local DateU makes DateTime.Parse throw here. That ends
                    // the whole sync through the catch in OnSyncClicked.
                    DateTime dateU = DateTime.Parse(rdr["DateU"].ToString());
                    var row = new Dictionary<string, object>();
                    for (int i = 0; i < rdr.FieldCount; i++)
                        row[rdr.GetName(i)] = rdr.IsDBNull(i) ? null : rdr.GetValue(i);
                    localData[id] = (dateU, row);
                }
            // This is the inverse of the file naming in SyncTableFilesAsync: login "ivan" and
            // trip.SQLite give ivan_trip. Backticks are doubled because the name is placed inside
            // backtick-quoted identifiers.
            string tableName = (GlobalVariables.Loginvalue + "_" + Path.GetFileNameWithoutExtension(file)).Replace("`", "``");
            var serverConn = new MySqlConnection(GlobalVariables.ConStr);
            try
            {
                serverConn.Open();
                // Creates the server table if it is missing, so a local file with no server
                // counterpart gets one and the SELECT below succeeds.
                new MySqlCommand($@"
CREATE TABLE IF NOT EXISTS `{tableName}` (
    Ind        INT NOT NULL,
    Imya       VARCHAR(50) DEFAULT 'Заголовок',
    SmallPhoto LONGBLOB,
    Photo      LONGBLOB,
    Opisanie   VARCHAR(500) DEFAULT 'Описание',
    Coord      VARCHAR(60),
    Voice      LONGBLOB,
    DateC      DATETIME,
    DateU      DATETIME,
    UMedia     DATETIME,
    UText      DATETIME,
    PRIMARY KEY (Ind)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;", serverConn).ExecuteNonQuery();
                var serverDataLocal = new Dictionary<string, (DateTime, Dictionary<string, object>)>();
                using (var cmd = new MySqlCommand($"SELECT * FROM `{tableName}`", serverConn))
                using (var rdr = cmd.ExecuteReader())
                    while (rdr.Read())
                    {
                        string id = rdr["Ind"].ToString();
                        // A server NULL DateU is read as DateTime.MinValue, so
                        // such rows always lose to any local copy.
                        DateTime dateU = rdr["DateU"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(rdr["DateU"]);
                        var row = new Dictionary<string, object>();
                        for (int i = 0; i < rdr.FieldCount; i++)
                            row[rdr.GetName(i)] = rdr.IsDBNull(i) ? null : rdr.GetValue(i);
                        serverDataLocal[id] = (dateU, row);
                    }
                // This is the denominator for row-level progress: 3 local plus 5 server rows give
                // 8 steps of 1/8. When both sides are empty, neither loop runs, so there is no
                // division by zero.
                int totalRows = localData.Count + serverDataLocal.Count;
                int processedRows = 0;
                foreach (var (id, (date, row)) in localData)
                {
                    // Upload when the server lacks the Id or the local DateU is strictly later.
                    // For example, local 10:05 against server 10:00 uploads, while equal times do
                    // nothing.
                    if (!serverDataLocal.TryGetValue(id, out var srv) || date > srv.Item1)
                    {
                        AppendLog($"📤 Отправка Id={id} → сервер");
                        UploadToServer(serverConn, tableName, row);
                        syncedCount++;
                    }
                    processedRows++;
                    UpdateProgress((double)processedRows / totalRows);
                }
                foreach (var (id, (date, row)) in serverDataLocal)
                {
                    // This compares against the server snapshot taken before the uploads. An Id
                    // just uploaded had an older server date, so it is not downloaded back, and
                    // each Id moves in at most one direction.
                    if (!localData.TryGetValue(id, out var loc) || date > loc.Item1)
                    {
                        AppendLog($"📥 Получение Id={id} ← с сервера");
                        SaveToLocal(conn, row);
                        syncedCount++;
                    }
                    processedRows++;
                    UpdateProgress((double)processedRows / totalRows);
                }
                return syncedCount;
            }
            finally
            {
                // Disposal runs on the normal return and on exceptions. The early return 0 happens
                // before this connection is created.
                serverConn?.Dispose();
            }
        }
    }
    /// <summary>
    /// Mirrors UploadToServer for the local side: it maps the server's Ind to the local Id and
    /// chooses UPDATE or INSERT by an existence count. Failures are caught and alerted so the
    /// download loop continues.
    /// </summary>
    void SaveToLocal(SqliteConnection conn, Dictionary<string, object> row)
    {
        try
        {
            var checkCmd = new SqliteCommand("SELECT COUNT(*) FROM bPhoto WHERE Id = @id", conn);
            checkCmd.Parameters.AddWithValue("@id", row["Ind"]);
            string sql = Convert.ToInt32(checkCmd.ExecuteScalar()) > 0 ? @"UPDATE bPhoto SET
            Imya=@Imya, SmallPhoto=@SmallPhoto, Photo=@Photo, Opisanie=@Opisanie, Coord=@Coord,
            Voice=@Voice, DateC=@DateC, DateU=@DateU,
            UMedia=@UMedia, UText=@UText
            WHERE Id=@Id" : @"INSERT INTO bPhoto
            (Id, Imya, SmallPhoto, Photo, Opisanie, Coord, Voice, DateC, DateU, UMedia, UText)
            VALUES
            (@Id, @Imya, @SmallPhoto, @Photo, @Opisanie, @Coord, @Voice, @DateC, @DateU, @UMedia, @UText)";
            using (var cmd = new SqliteCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("@Id", row["Ind"]);
                cmd.Parameters.AddWithValue("@Imya", row["Imya"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@SmallPhoto", row["SmallPhoto"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Photo", row["Photo"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Opisanie", row["Opisanie"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Coord", row["Coord"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Voice", row["Voice"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@DateC", row["DateC"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@DateU", row["DateU"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@UMedia", row["UMedia"] ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@UText", row["UText"] ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            DisplayAlert("Ошибка отправки на сервер", ex.Message, "Ok");
        }
    }
    void AppendLog(string message)
    {
        // The call is posted without waiting, so worker threads can log without blocking on the
        // UI.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            lblLog.Text += message + "\n";
        });
    }
    async Task ClearLogAsync()
    {
        // Awaited so the label is empty before the sync's first AppendLog. The sync then waits 50
        // ms before going on.
        await MainThread.InvokeOnMainThreadAsync(() => lblLog.Text = "");
        await Task.Delay(50);
    }
    void UpdateProgress(double progress)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            progressBarSync.Progress = progress;
        });
    }
    /// <summary>
    /// Counts the local bPhoto rows whose Id is absent from serverData or whose DateU differs in
    /// either direction. Unlike SyncFile, it ignores later versus earlier.
    /// </summary>
    int CountRowsInFileToSync(string file, Dictionary<string, DateTime> serverData)
    {
        int count = 0;
        using (var conn = new SqliteConnection($"Data Source={file};Mode=ReadWrite;"))
        {
            conn.Open();
            using (var tableCmd = new SqliteCommand(
                "SELECT name FROM sqlite_master WHERE type='table';", conn))
            using (var tableReader = tableCmd.ExecuteReader())
            {
                bool hasTable = false;
                while (tableReader.Read())
                {
                    string tableName = tableReader.GetString(0);
                    // The table name is matched ignoring case here, while SyncFile's sqlite_master
                    // query matches 'bPhoto' exactly.
                    if (tableName.Equals("bPhoto", StringComparison.OrdinalIgnoreCase))
                    {
                        hasTable = true;
                        break;
                    }
                }
                if (!hasTable)
                    return 0; // пропускаем файлы без таблицы
            }
            using (var cmd = new SqliteCommand("SELECT Id, DateU FROM bPhoto", conn))
            using (var rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    string id = rdr["Id"].ToString();
                    DateTime localDate = DateTime.Parse(rdr["DateU"].ToString());
                    if (!serverData.TryGetValue(id, out var serverDate) || localDate != serverDate)
                        count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Reads Ind and DateU from srvData with the saved connection string. Rows whose DateU does not
    /// parse, including NULL values that become an empty string, are left out.
    /// </summary>
    Dictionary<string, DateTime> GetServerData()
    {
        var data = new Dictionary<string, DateTime>();
        try
        {
            using (var conn = new MySqlConnection(GlobalVariables.ConStr))
            {
                conn.Open();
                using (var cmd = new MySqlCommand("SELECT Ind, DateU FROM srvData", conn))
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        string id = rdr["Ind"].ToString();
                        if (DateTime.TryParse(rdr["DateU"].ToString(), out var serverDate))
                        {
                            data[id] = serverDate;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are only written to the console, so the caller receives whatever was read
            // before the failure, possibly an empty map, and never sees an exception.
            Console.WriteLine("Ошибка чтения с сервера: " + ex.Message);
        }
        return data;
    }
}

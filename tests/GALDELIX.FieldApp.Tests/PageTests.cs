/*
 * Drives each page of the field app as a user would: FieldHost.Run starts stubs/MauiHost in a
 * fresh home folder, types the commands plus quit, and returns everything printed. An answer is
 * typed before the click whose prompt it replies to, and Shows cuts the output at each echoed show
 * so every snapshot is checked on its own. Server tests empty the shared MariaDB database first,
 * and a second Run on the same FieldHost sees the preferences and databases the first left.
 */
using System.Text.RegularExpressions;
using SixLabors.ImageSharp;

// The runs share the MariaDB test database, so they take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GALDELIX.FieldApp.Tests;

/// <summary>Each page's job, driven through stubs/MauiHost as a user would.</summary>
public class PageTests
{
    /// <summary>What the app printed for each `show`, in order.</summary>
    static string[] Shows(string output) => output.Split("> show\n")[1..];

    [Fact]
    public void GravityPipeTableAndResult()
    {
        using var field = new FieldHost();

        // The entries are roughness, diameter in mm, slope in ‰ and flow in l/s; the third
        // calculation gets the word пять as the slope, which is refused.
        var output = field.Run("open Лицевой круг", "set Entry1 0.014", "set Entry2 200", "set Entry3 5", "set Entry4 10",
            "click Рассчитать", "show", "set Entry4 15", "click Рассчитать", "show", "set Entry3 пять", "click Рассчитать");

        var first = Shows(output)[0];
        // 10 l/s is also shown as 36 m3/h, since 10 × 3.6 = 36.
        Assert.Contains("label ResultLabel: Труба диаметром 200мм с уклоном 5‰ пропустит 10л/сек или (36м3/час) с наполнением 0.4753, при скорости 0.6780м/сек", first);
        // Twenty rows, each filling | flow in l/s | speed in m/s, from 0.05 up to the full pipe at
        // 1.00.
        Assert.Equal(20, Regex.Matches(first, @"^\d\.\d\d \| [\d.]+ \| \d\.\d\d$", RegexOptions.Multiline).Count);
        Assert.Contains("0.05 | 0.1044 | 0.18", first);
        Assert.Contains("1.00 | 21.79 | 0.69", first);
        // The latest result comes first, a blank line before the earlier one.
        Assert.Contains("пропустит 15л/сек", Shows(output)[1]);
        Assert.Contains("м/сек\n\nТруба диаметром 200мм с уклоном 5‰ пропустит 10л/сек", Shows(output)[1]);
        // The refused input is followed by no show, so its alert is looked for in the whole
        // output.
        Assert.Contains("alert: Предупреждение: В каждой строке должно быть число.", output);
    }

    [Fact]
    public void PressurePipeSolvesTheGravityFormulaForTheSlope()
    {
        using var field = new FieldHost();

        // The gravity table's full-pipe row for 200 mm at 5‰ (roughness 0.014) carries 21.79 l/s at 0.69 m/s.
        var output = field.Run("open Напоры, трубы", "set Entry1 0.014", "set Entry2 200", "set Entry3 21.79", "click Рассчитать", "show");

        // Solving for the slope gives back the 5‰ the gravity table started from, and 0.694 m/s
        // rounds to that table's 0.69.
        Assert.Contains("label ResultLabel: Труба диаметром 200мм пропускает 21.79л/сек при скорости 0.694м/сек и гидравлическом уклоне 5.000‰", output);
    }

    [Fact]
    public void MainPagePicksTheDatabaseFolderAndOpensMessengers()
    {
        using var field = new FieldHost();
        var folder = Path.Combine(field.Home, "Объекты");

        var output = field.Run("answer " + folder, "click OnPickFolderButtonClicked", "click OnSendMessageClicked", "click OnSendTelegramMessageClicked");
        // A second run in the same home folder shows that the picked folder was kept and comes
        // back on the database page.
        var restarted = field.Run("open Добавление в БД", "show");

        Assert.Contains($"alert: Путь к папке: {folder} [OK]", output);
        Assert.Contains("launcher: whatsapp://send?phone=+996000000000&text=%D0%92%D0%B0%D1%88%D0%B5", output);
        Assert.Contains("launcher: https://t.me/", output);
        Assert.Contains("label lblResult: " + folder, restarted);
    }

    [Fact]
    public void IconsListTheGlyphs()
    {
        using var field = new FieldHost();

        var output = field.Run("open Иконки", "show");

        Assert.Contains("  1: image: glyph U+F015 | House", output);
        // The two glyphs AddPhoto sets on the voice button.
        Assert.Contains("image: glyph U+F130 | Microphone", output);
        Assert.Contains("image: glyph U+F04B | Play", output);
    }

    [Fact]
    public void LocalTablesAddSelectRenameDeleteAndDropAServerTable()
    {
        using var field = new FieldHost();
        FieldHost.ClearServer();
        FieldHost.ServerSql("CREATE TABLE test_objekt (Ind INT NOT NULL PRIMARY KEY)");
        // Another user's table whose name holds "test_" in the middle.
        FieldHost.ServerSql("CREATE TABLE contest_data (Ind INT NOT NULL PRIMARY KEY)");

        // Connect saves the server login first. Each answer feeds the next click on row 1: Выбрать
        // picks the base, Переименовать with Объект renames it, Удалить with Yes deletes the file,
        // and Да confirms dropping the server table.
        var output = field.Run([.. FieldHost.Connect, "open Добавление в БД", "click OnClickAddDB", "show",
            "answer Выбрать", "click 1:OnButtonClicked",
            "answer Переименовать", "answer Объект", "click 1:OnButtonClicked", "show",
            "answer Удалить", "answer Yes", "click 1:OnButtonClicked",
            "answer Да", "click 1:OnDeleteClicked", "show"]);

        var shows = Shows(output);
        // OnClickAddDB copies the bundled template into the empty database folder.
        Assert.Contains($"Файл base.SQLite успешно скопирован в {field.DataBase}/base.SQLite", output);
        Assert.Contains("  1: base.SQLite | 0.012 Мб | [OnButtonClicked]", shows[0]);
        Assert.Contains("  1: objekt | [OnDeleteClicked]", shows[0]);
        // Nothing follows objekt, so contest_data, which holds test_ only in the middle, is not
        // listed.
        Assert.DoesNotContain("  2:", shows[0].Substring(shows[0].IndexOf("  1: objekt")));
        Assert.Contains("alert: Выбрать: Эта БД выбрана для работы - base.SQLite", output);
        Assert.Contains("  1: Объект.SQLite | 0.012 Мб | [OnButtonClicked]", shows[1]);
        Assert.Contains("alert: Удалить: Файл успешно удален", output);
        Assert.Contains("alert: Успех: Таблица 'test_objekt' удалена.", output);
        // After both deletions the last show lists neither the file nor the table.
        Assert.DoesNotContain("  1:", shows[2]);
        Assert.Empty(Directory.GetFiles(field.DataBase));
        Assert.Equal(["contest_data"], FieldHost.ServerTables());
    }

    [Fact]
    public void AddPhotoRecordsPhotosTextCoordinatesAndVoice()
    {
        using var field = new FieldHost();
        // Different shapes, 640×480 and 300×600, so the thumbnail scaling can be checked.
        var gallery = field.Jpeg("gallery.jpg", 640, 480);
        var camera = field.Jpeg("camera.jpg", 300, 600);
        var db = Path.Combine(field.DataBase, "base.SQLite");

        // The first record takes the gallery photo, the text and typed coordinates; the second
        // takes the camera photo, whose coordinates are added and removed. Stepping back, forward
        // and back, then deleting with Да, removes the first record and leaves the second on
        // screen.
        var output = field.Run("open Добавление в БД", "click OnClickAddDB",
            "open Добавление фото", "click OnSelectPrevios", "pick filePicker base.SQLite",
            "answer " + gallery, "click OnSelectPhotoClicked",
            "set textEntry Колодец", "set textEditor Трещина в стенке",
            "answer 42.87 74.59", "click OnAddCoordClicked",
            "answer " + camera, "click OnTakePhotoClicked", "click OnAddCoordClicked", "click OnDelCoordClicked",
            "click OnSelectPrevios", "show", "click OnSelectNext", "show",
            "click OnSelectPrevios", "answer Да", "click OnSelectDelete", "show");

        var shows = Shows(output);
        Assert.DoesNotContain("error:", output);
        Assert.Contains("entry textEntry = Колодец", shows[0]);
        Assert.Contains("entry textEditor = Трещина в стенке", shows[0]);
        // The answer 42.87 74.59 is split into the Lat. and Long. lines.
        Assert.Contains("label lblCoord: Lat.42.87\nLong.74.59\nAc.5", shows[0]);
        Assert.Contains($"image smallImage: {new FileInfo(gallery).Length} bytes", shows[0]);
        Assert.Contains($"image smallImage: {new FileInfo(camera).Length} bytes", shows[1]);
        // With its coordinates deleted, the camera record shows the placeholder label.
        Assert.Contains("label lblCoord: Координаты", shows[1]);
        Assert.Contains($"image smallImage: {new FileInfo(camera).Length} bytes", shows[2]);
        // Only the camera's record is left, its coordinates removed, its thumbnail within 300.
        var row = Assert.Single(FieldHost.Rows(db, "SELECT Id, Photo, SmallPhoto, Coord FROM bPhoto"));
        // Id 2 is the camera record; the gallery one, Id 1, was deleted.
        Assert.Equal(2L, row[0]);
        Assert.Equal(File.ReadAllBytes(camera), (byte[])row[1]);
        var thumbnail = Image.Identify((byte[])row[2]);
        // The 300×600 picture is halved so its longer side is 300, giving 150×300.
        Assert.Equal((150, 300), (thumbnail.Width, thumbnail.Height));
        Assert.Equal(DBNull.Value, row[3]);

        // Voice comes from the Android build or the server: here it is put in the record, played and deleted.
        FieldHost.Sql(db, "UPDATE bPhoto SET Voice = $v", ("$v", new byte[] { 1, 2, 3, 4 }));
        // The first press plays the stored voice, the Yes answers StopRecording_Clicked, which
        // leaves Voice empty, and the second press finds none and gets the Android-only alert.
        var voice = field.Run("open Добавление фото", "click StartRecording_Pressed", "answer Yes", "click StopRecording_Clicked", "click StartRecording_Pressed");

        // The played file is named after the base and the record's Id, 2.
        Assert.Contains("base.SQLite - 2.mp3 (4 bytes, no sound on this platform)", voice);
        Assert.Contains("alert: Запись: Функция записи работает только на Android", voice);
        Assert.Equal(DBNull.Value, FieldHost.Rows(db, "SELECT Voice FROM bPhoto")[0][0]);
    }

    [Fact]
    public void ViewPhotosListsOpensEditsExportsAndPlays()
    {
        using var field = new FieldHost();
        // One record goes straight into a template copy, with a 640×480 photo, a 300×225 thumbnail
        // and a three-byte voice.
        var db = field.NewBase("base.SQLite");
        var photo = File.ReadAllBytes(field.Jpeg("photo.jpg", 640, 480));
        var small = File.ReadAllBytes(field.Jpeg("small.jpg", 300, 225));
        FieldHost.Sql(db, "INSERT INTO bPhoto (Imya, Photo, SmallPhoto, Opisanie, Coord, Voice, DateC, DateU) VALUES ('Колодец', $p, $s, 'Трещина', 'Lat.42.87', $v, '2024-05-01 10:00:00', '2024-05-02 11:00:00')",
            ("$p", photo), ("$s", small), ("$v", new byte[] { 7, 7, 7 }));
        var export = Path.Combine(field.Home, "export");

        // Все lists every record; the tapped thumbnail opens the full photo, turned and zoomed
        // once before Закрыть. With chkWord checked on row 1, OnPicExport writes into the answered
        // folder.
        var output = field.Run("open Просмотр фото", "pick dataPicker Все", "show",
            "click 1:OnImageTapped", "click OnRotateRightClicked", "click OnZoomInPlusClicked", "show", "click Закрыть",
            "click 1:OnPlayVoiceClicked", "set 1:chkWord true", "answer " + export, "click OnPicExport",
            "click 1:OnEditClicked", "show");

        var shows = Shows(output);
        // The row shows the thumbnail, not the full photo, by its byte count.
        Assert.Contains($"  1: [OnEditClicked] | Колодец | checkbox chkWord = False | image: {small.Length} bytes [OnImageTapped] | Трещина", shows[0]);
        // The month comes out in English because the host runs under LC_ALL=C.UTF-8.
        Assert.Contains("Дата создания: | 01 May 2024г", shows[0]);
        // One turn right is 90 degrees; one zoom step is a factor of 1.2.
        Assert.Contains($"image DisplayedImage: {photo.Length} bytes, rotation 90, scale 1.2", shows[1]);
        Assert.Contains("audio.mp3 (3 bytes, no sound on this platform)", output);
        Assert.Equal(photo, File.ReadAllBytes(Path.Combine(export, "1_Photo.jpg")));
        Assert.Equal(new byte[] { 7, 7, 7 }, File.ReadAllBytes(Path.Combine(export, "1_Audio.mp3")));
        // Each caption sits over its value, both dates keep their stored form, and there is no
        // trailing line break.
        Assert.Equal("Заголовок\nКолодец\nОписание\nТрещина\nКоординаты\nLat.42.87\nДата создания - 2024-05-01 10:00:00\nДата редактирования - 2024-05-02 11:00:00",
            File.ReadAllText(Path.Combine(export, "1_Text.txt")));
        // Editing opens AddPhoto on the record, with choosing a new photo disabled.
        Assert.Contains("(AddPhoto)", shows[2]);
        Assert.Contains("entry textEntry = Колодец", shows[2]);
        Assert.Contains("[OnSelectPhotoClicked] (disabled)", shows[2]);
    }

    [Fact]
    public void ServerConnectionChecksSavesSyncsByDateAndClears()
    {
        using var field = new FieldHost();
        FieldHost.ClearServer();
        // Rows 1 to 4 cover a server copy that is older, one that is newer, one only on the
        // server, and one with no DateU.
        FieldHost.ServerSql("CREATE TABLE test_obj (Ind INT NOT NULL, Imya VARCHAR(50), SmallPhoto LONGBLOB, Photo LONGBLOB, Opisanie VARCHAR(500), Coord VARCHAR(60), Voice LONGBLOB, DateC DATETIME, DateU DATETIME, UMedia DATETIME, UText DATETIME, PRIMARY KEY (Ind))");
        FieldHost.ServerSql("INSERT INTO test_obj (Ind, Imya, DateU) VALUES (1, 'на сервере старее', '2024-01-01 10:00:00'), (2, 'на сервере новее', '2024-01-03 10:00:00'), (3, 'только на сервере', '2024-01-01 10:00:00'), (4, 'без даты', NULL)");
        var db = field.NewBase("obj.SQLite");
        // Locally Id 1 is newer than the server's and Id 2 older; Ids 3 and 4 are absent.
        FieldHost.Sql(db, "INSERT INTO bPhoto (Id, Imya, DateU) VALUES (1, 'здесь новее', '2024-01-02 10:00:00'), (2, 'здесь старее', '2024-01-01 10:00:00')");

        // The first test runs with empty fields; after saving, Синхронизировать syncs obj.SQLite,
        // the only local base, with test_obj, and Сбросить clears the saved connection.
        var output = field.Run("open Подключение БД", "click Тест подключения", "show",
            "set ipEntry 127.0.0.1", "set loginEntry test", "set passwEntry test", "click Тест подключения", "click Сохранить",
            "click Синхронизировать", "show", "click Сбросить");
        var restarted = field.Run("open Подключение БД", "show");

        Assert.Contains("alert: Тест подключения: Заполните все поля", output);
        var shows = Shows(output);
        Assert.Contains("[Синхронизировать] (disabled)", shows[0]);
        Assert.Contains("alert: Сохранить: Данные успешно сохранены", output);
        // The newer DateU wins: Id 1 is sent and Id 2 fetched; 3 and 4 exist only on the server,
        // so both are fetched, 4 despite its NULL DateU.
        Assert.Contains("📤 Отправка Id=1 → сервер\n📥 Получение Id=2 ← с сервера\n📥 Получение Id=3 ← с сервера\n📥 Получение Id=4 ← с сервера", shows[1]);
        Assert.Contains("Всего синхронизировано: 4 строк", shows[1]);
        string[] synced = ["здесь новее", "на сервере новее", "только на сервере", "без даты"];
        Assert.Equal(synced, FieldHost.Rows(db, "SELECT Imya FROM bPhoto ORDER BY Id").Select(r => (string)r[0]));
        Assert.Equal(synced, FieldHost.ServerRows("SELECT Imya FROM test_obj ORDER BY Ind").Select(r => (string)r[0]));
        // The restart shows that Сбросить emptied the saved address and login.
        Assert.Contains("entry ipEntry = \n", restarted);
        Assert.Contains("entry loginEntry = \n", restarted);
    }
}

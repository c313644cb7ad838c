/*
 * Shows photo records stored in SQLite database files kept in one folder. The page lists the
 * *.SQLite files there. Choosing a file fills a second picker with the distinct Imya values, and
 * changing that picker loads the matching bPhoto rows into the collection view; index 0 of that
 * picker means all rows. Buttons on each row open the full photo, play the Voice blob through the
 * media element from a cache file, or open the edit page. Checked rows can be exported as photo,
 * audio and text files into a folder the user picks, with progress lines collected in lblErr.
 * PhotoRecords keeps the last loaded rows and drives both the export button and the export
 * selection.
 */
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using Microsoft.Data.Sqlite;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SQLite;
using System.Collections.ObjectModel;
using GALDELIX.Interfaces;
using GALDELIX.Services;
using File = System.IO.File;

namespace GALDELIX;

public partial class ViewPhoto : ContentPage
{
    /// <summary>
    /// Created at the end of the constructor and used by OnPicExport to ask the user for a target
    /// folder.
    /// </summary>
    readonly FolderPickerService _folderPickerService;

    /// <summary>
    /// Hooks the end-of-playback handler, then makes sure the database folder exists so the file
    /// scan does not hit a missing directory. It lists the database files and preselects the
    /// remembered file name only if that name matches one of the listed entries exactly.
    /// </summary>
    public ViewPhoto()
	{
		InitializeComponent();

        mediaElement.MediaEnded += OnMediaEnded;

        // Проверка существования папки
        if (!Directory.Exists(GlobalVariables.dbPath))
        {
            Directory.CreateDirectory(GlobalVariables.dbPath);
        }

        LoadSQLiteFiles();

        if (GlobalVariables.dbName != null && filePicker.Items.Contains(GlobalVariables.dbName))
        {
            filePicker.SelectedItem = GlobalVariables.dbName;
        }
        _folderPickerService = new FolderPickerService();
    }

    /// <summary>
    /// Rebuilds the file picker from the *.SQLite files directly in GlobalVariables.dbPath, showing
    /// bare file names; subfolders are not searched. If the directory read throws, the exception is
    /// swallowed, and the previous items stay because Clear runs only after the listing succeeds.
    /// </summary>
    private void LoadSQLiteFiles()
    {
        try
        {
            string[] files = Directory.GetFiles(GlobalVariables.dbPath, "*.SQLite");
            filePicker.Items.Clear();

            foreach (var file in files)
            {
                string fileName = Path.GetFileName(file);
                filePicker.Items.Add(fileName);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Fills dataPicker with the fixed entry "Все" at index 0, followed by every distinct Imya in
    /// sorted order. LoadPhotoRecordsAsync relies on this layout and treats index 0 as no filter.
    /// Because the method is async void, callers do not wait for it, and failures surface only
    /// through the alert below.
    /// </summary>
    private async void LoadZagolovok()
    {
        try
        {
            if (filePicker.SelectedItem != null)
            {
                string dbPath = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());

                // The all-records entry is added before the database is opened, so it is in place
                // even when the query fails.
                dataPicker.Items.Clear();
                dataPicker.Items.Add("Все");
                using (var connection = new SqliteConnection($"Data Source={dbPath};Mode=ReadWriteCreate;"))
                {
                    await connection.OpenAsync();
                    string vStSQL = @"
                        SELECT DISTINCT Imya FROM bPhoto ORDER BY Imya";
                    using (var command = new SqliteCommand(vStSQL, connection))
                    {
                        using (var reader = await command.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                // A NULL Imya becomes an empty-string entry; because the query is
                                // DISTINCT, the NULL group yields a single row.
                                string fileName = !reader.IsDBNull(reader.GetOrdinal("Imya")) ? reader.GetString(reader.GetOrdinal("Imya")) : string.Empty;
                                dataPicker.Items.Add(fileName);
                            }
                        }
                    }
                }
            }
        }
        catch
        {
            // Any failure while opening or reading ends here with the same fixed message.
            await DisplayAlert("Ошибка", $"Элемент не выбран в filePicker", "ОК");
        }
    }

    /// <summary>
    /// Only reloads the Imya list; this handler does not load records itself, that happens in
    /// DataPicker_SelectedIndexChanged.
    /// </summary>
    private void FilePicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (filePicker.SelectedItem != null)
        {
            string dbPath = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
            LoadZagolovok();
        }
    }

    // Коллекция всех записей о фотографиях
    public ObservableCollection<PhotoRecord> PhotoRecords { get; set; }
    /// <summary>
    /// Reads bPhoto rows from the selected file, taking only the thumbnail and not the full Photo
    /// column. It reads all rows when dataPicker is at index 0 or has no selection (-1), and
    /// otherwise only rows whose Imya equals the picked text. Mode=ReadWrite makes the open fail
    /// rather than create a missing file. On any error the alert is shown and the rows read so far
    /// are still returned.
    /// </summary>
    private async Task<List<PhotoRecord>> LoadPhotoRecordsAsync()
    {
        var records = new List<PhotoRecord>();

        try
        {
            if (filePicker.SelectedItem != null)
            {
                string dbPath = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());

                using (var connection = new SqliteConnection($"Data Source={dbPath};Mode=ReadWrite;"))
                {
                    await connection.OpenAsync();

                    string vStSQL = @"
                        SELECT Id, Imya, SmallPhoto, Opisanie, Coord, Voice, DateC, DateU 
                        FROM bPhoto";

                    if (dataPicker.SelectedIndex > 0)
                        vStSQL = "SELECT Id, Imya, SmallPhoto, Opisanie, Coord, Voice, DateC, DateU FROM bPhoto WHERE Imya = @imya";

                    using (var command = new SqliteCommand(vStSQL, connection))
                    {
                        if (dataPicker.SelectedIndex > 0)
                            command.Parameters.AddWithValue("@imya", dataPicker.SelectedItem?.ToString() ?? string.Empty);

                        using (var reader = await command.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                // NULL columns get defaults: empty text, null blobs, a fixed
                                // placeholder text for Coord, and DateTime.MinValue for both
                                // dates. Checked always starts false, so every reload clears
                                // earlier selections.
                                var record = new PhotoRecord
                                {
                                    Id = reader.GetInt32(reader.GetOrdinal("Id")),
                                    Imya = reader.IsDBNull(reader.GetOrdinal("Imya")) ? string.Empty : reader.GetString(reader.GetOrdinal("Imya")),
                                    SmallPhoto = reader.IsDBNull(reader.GetOrdinal("SmallPhoto")) ? null : (byte[])reader["SmallPhoto"],
                                    Opisanie = reader.IsDBNull(reader.GetOrdinal("Opisanie")) ? string.Empty : reader.GetString(reader.GetOrdinal("Opisanie")),
                                    Coord = reader.IsDBNull(reader.GetOrdinal("Coord")) ? "Координаты отсутствуют" : reader.GetString(reader.GetOrdinal("Coord")),
                                    Voice = reader.IsDBNull(reader.GetOrdinal("Voice")) ? null : (byte[])reader["Voice"],
                                    DateC = reader.IsDBNull(reader.GetOrdinal("DateC")) ? DateTime.MinValue : reader.GetDateTime(reader.GetOrdinal("DateC")),
                                    DateU = reader.IsDBNull(reader.GetOrdinal("DateU")) ? DateTime.MinValue : reader.GetDateTime(reader.GetOrdinal("DateU")),
                                    Checked = false
                                };
                                records.Add(record);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Ошибка", $"Произошла ошибка: {ex.Message}", "ОК");
        }
        // Replaced after every load, even after a failure. It holds the same PhotoRecord objects
        // as the returned list that becomes ItemsSource, so a Checked value changed on a displayed
        // item is seen here too.
        PhotoRecords = new ObservableCollection<PhotoRecord>(records);

        // Hidden because every freshly loaded record starts unchecked.
        btnExpPic.IsVisible = false;

        return records;
    }

    // Модель для записи
    public class PhotoRecord
    {
        public int Id { get; set; }
        public string Imya { get; set; }
        public byte[] SmallPhoto { get; set; }
        public string Opisanie { get; set; }
        public string Coord { get; set; }
        public byte[] Voice { get; set; }
        public DateTime DateC { get; set; }
        public DateTime DateU { get; set; }
        public bool Checked { get; set; }

        /// <summary>
        /// Null when there is no thumbnail; otherwise the factory creates a new MemoryStream over
        /// the same bytes each time the image asks for a stream, so the record can be rendered
        /// repeatedly.
        /// </summary>
        public ImageSource PhotoImageSource
        {
            get
            {
                if (SmallPhoto == null)
                    return null;
                return ImageSource.FromStream(() => new MemoryStream(SmallPhoto));
            }
        }
    }

    
    /// <summary>
    /// Recomputes visibility from the whole collection rather than from this one event, so
    /// unchecking one box keeps the button visible while any other record is still checked. Relies
    /// on PhotoRecords having been set by a load first.
    /// </summary>
    private void OnCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // Проверяем, есть ли хотя бы один выбранный элемент в коллекции
        var isAnyChecked = PhotoRecords.Any(record => record.Checked);

        // Устанавливаем видимость кнопки в зависимости от состояния выбранных элементов
        btnExpPic.IsVisible = isAnyChecked;
    }
    
    /// <summary>
    /// Loads only while a database is selected, and binds the plain list rather than PhotoRecords;
    /// both contain the same record objects.
    /// </summary>
    private async void DataPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (filePicker.SelectedItem != null)
        {
            var records = await LoadPhotoRecordsAsync();
            photoCollectionView.ItemsSource = records;
        }
    }

    /// <summary>
    /// Takes the record Id from the tapped image's binding context and fetches the full-size Photo
    /// blob separately, because the list query reads only SmallPhoto. GetImageFromDatabase throws
    /// on a null result, so a missing photo arrives here as an exception and is shown by the catch.
    /// </summary>
    private async void OnImageTapped(object sender, EventArgs e)
    {
        if (sender is Image image)
        {
            var record = (PhotoRecord)image.BindingContext;
            int id = record.Id;

            try
            {
                string dbPath = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
                byte[] imageBytes = GetImageFromDatabase(dbPath, id);
                if (imageBytes != null)
                {
                    // The lambda captures the byte array, so the viewer page can reopen the stream
                    // as often as it needs.
                    ImageSource imageSource = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                    await Navigation.PushAsync(new ImageViewerPage(imageSource));
                }
                else
                {
                    await DisplayAlert("Ошибка", "Фото отсутствует в базе данных.", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Ошибка", ex.Message, "OK");
            }
        }
    }

    /// <summary>
    /// Writes the bytes under the given name in the app cache folder, replacing any earlier file
    /// with that name, then hands the file to the system launcher to open in another app. Errors
    /// are shown through the application's main page rather than this page.
    /// </summary>
    public async Task OpenImage(byte[] imageBytes, string fileName)
    {
        try
        {
            string filePath = Path.Combine(FileSystem.CacheDirectory, fileName);

            await File.WriteAllBytesAsync(filePath, imageBytes);

            await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new OpenFileRequest(fileName, new ReadOnlyFile(filePath)));
        }
        catch (Exception ex)
        {
            await Application.Current.MainPage.DisplayAlert("Ошибка", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Opens the database through sqlite-net with the full path and reads the Photo blob of the row
    /// with the given Id. It throws whenever the scalar is null, which covers a NULL Photo, so
    /// callers get either bytes or an exception.
    /// </summary>
    public static byte[] GetImageFromDatabase(string dbPath, int id)
    {
        using (var connection = new SQLiteConnection(dbPath))
        {
            var query = "SELECT Photo FROM bPhoto WHERE Id = ?";
            var imageBytes = connection.ExecuteScalar<byte[]>(query, id);
            if (imageBytes != null)
                return imageBytes;
            else
                throw new Exception("Изображение не найдено.");
        }
    }

    /// <summary>
    /// Passes the record Id, the full database path and the bare file name to AddPhoto. Assumes
    /// filePicker has a selection; the rows on screen were loaded only while one was set.
    /// </summary>
    private async void OnEditClicked(object sender, EventArgs e)
    {
        if (sender is Button button && button.BindingContext is PhotoRecord photoRecord)
        {
            // Получаем данные текущей записи
            int id = photoRecord.Id; // Это значение передается на страницу редактирования

            // Формируем путь к файлу базы данных, выбранной в picker
            string dbPath = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
            string filename = filePicker.SelectedItem.ToString();

            // Переход на страницу редактирования с передачей Id, пути к базе данных и имени файла
            await Navigation.PushAsync(new AddPhoto(id, dbPath, filename)); // Передаем Id, путь и имя файла
        }
    }

    /// <summary>
    /// Plays a record's Voice blob by writing it to a fixed cache file name, so each new play
    /// replaces the previous recording on disk. A record without voice data, or with an empty
    /// array, only hides the player and returns.
    /// </summary>
    private async void OnPlayVoiceClicked(object sender, EventArgs e)
    {
        try
        {
            if (sender is Button button)
            {
                var photoRecord = button.BindingContext as PhotoRecord;
                if (photoRecord?.Voice == null || photoRecord.Voice.Length == 0)
                {
                    await DisplayAlert("Ошибка", "Аудиофайл отсутствует.", "OK");
                    // Hiding goes through the main-thread dispatcher, the same way OnMediaEnded
                    // does it.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        mediaElement.IsVisible = false;
                    });
                    return;
                }

                // Сохраняем аудио во временный файл
                string audioPath = await SaveAudioToTempFileAsync(photoRecord.Voice, "audio.mp3");
                // Сбрасываем текущий источник
                mediaElement.Pause(); // Пауза на случай, если песня уже играет
                mediaElement.Source = null; // Сброс источника для полной остановки
                await Task.Delay(100); // Небольшая пауза для освобождения ресурсов

                // Устанавливаем новый источник и начинаем воспроизведение
                mediaElement.Source = audioPath;
                // Shown before Play; OnMediaEnded hides it again when playback finishes.
                mediaElement.IsVisible = true;
                mediaElement.Play();
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Ошибка", ex.Message, "OK");
        }
    }

    /// <summary>
    /// BeginInvokeOnMainThread runs the visibility change on the UI thread, whichever thread raises
    /// the event.
    /// </summary>
    private void OnMediaEnded(object sender, EventArgs e)
    {
        // Скрываем MediaElement после завершения воспроизведения
        MainThread.BeginInvokeOnMainThread(() =>
        {
            mediaElement.IsVisible = false;
        });
    }

    /// <summary>
    /// Returns the full cache path for playback. On a write failure it shows an alert and rethrows,
    /// so the caller stops before touching the player.
    /// </summary>
    private async Task<string> SaveAudioToTempFileAsync(byte[] audioData, string fileName)
    {
        string tempPath = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, fileName);
        try
        {
            // Сохраняем данные в файл
            await File.WriteAllBytesAsync(tempPath, audioData);
        }
        catch (Exception ex)
        {
            await DisplayAlert("Ошибка записи файла", ex.Message, "OK");
            throw;
        }

        return tempPath;
    }

    /// <summary>
    /// Collects the Ids of checked records, asks for a folder, then exports each Id one after
    /// another on this thread, appending progress lines to lblErr. A cancelled pick that returns
    /// null or empty does nothing. ExportMediaById handles errors inside its own try, so one
    /// failing record does not stop the rest.
    /// </summary>
    private async void OnPicExport(object sender, EventArgs e)
    {
        var selectedIds = PhotoRecords
        .Where(record => record.Checked)  // Фильтруем записи, где Checked == true
        .Select(record => record.Id)  // Получаем только ID
        .ToList();  // Преобразуем в список

        if (selectedIds.Any())
        {
            string myFolder = await _folderPickerService.PickFolderAsync();
            try
            {
                if (!string.IsNullOrEmpty(myFolder))
                {
                    // myFolder - это путь, по которому пользователь выбрал папку для сохранения
                    lblErr.IsVisible = true;
                    // Plain assignment, not appending, so each export starts with fresh status
                    // text.
                    lblErr.Text = $"Экспорт в папку {myFolder}";
                    lblErr.Text = lblErr.Text + "\nНачали";

                    string dbPath = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
                    for (int i = 0; i < selectedIds.Count; i++)
                    {
                        int id = selectedIds[i];

                        // Экспорт
                        ExportMediaById(this, dbPath, id, myFolder);
                        }

                    // Hidden as soon as the loop ends; the accumulated text stays in lblErr.Text
                    // until the next export overwrites it.
                    lblErr.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Ошибка", $"Не удалось выбрать папку: {ex.Message}", "OK");
            }
        }
        else
        {
            await DisplayAlert("Нет выбранных ID", "Ни один флажок не выбран.", "OK");
        }
    }

    /// <summary>
    /// Static, and receives the page so it can append status to lblErr. It reads one row by Id and
    /// writes up to three files named after the Id into the folder, replacing existing ones. A null
    /// or empty blob, or a blank Imya, skips that file. Example: Id 7 with a photo and a title but
    /// no voice yields 7_Photo.jpg and 7_Text.txt only.
    /// </summary>
    public static void ExportMediaById(ViewPhoto viewPhoto, string dbPath, int id, string outputFolder)
    {
        // Проверка существования файла
        if (!File.Exists(dbPath))
        {
            viewPhoto.lblErr.Text = viewPhoto.lblErr.Text + "\nФайл базы данных не найден: " + dbPath;
            return;
        }

        // Создание папки для сохранения, если она не существует
        if (!Directory.Exists(outputFolder))
        {
            // The creation is logged, so the status shows when the chosen path did not exist yet.
            Directory.CreateDirectory(outputFolder);
            viewPhoto.lblErr.Text = viewPhoto.lblErr.Text + "\nСоздана папка для сохранения: " + outputFolder;
        }
        try
        {
            // Подключение к SQLite
            using (var connection = new SQLiteConnection(dbPath))
            {
                // Запрос для получения медиа данных
                string query = "SELECT Photo, Voice, Imya, Opisanie, Coord, DateC, DateU FROM bPhoto WHERE Id = ?";
                // SQLite-net fills a value tuple by column position, so its members ImageBytes,
                // AudioBytes, Text and so on take Photo, Voice, Imya and the rest in that order.
                var results = connection.Query<(byte[] ImageBytes, byte[] AudioBytes, string Text,
                    string Opisanie, string Coord, string DateC, string DateU)>(query, id);

                // If several rows share the Id, only the first is exported.
                if (results.Count > 0)
                {
                    var (imageBytes, audioBytes, text, opisanie, coord, DateC, DateU) = results[0];

                    // Сохранение изображения
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        string imagePath = Path.Combine(outputFolder, $"{id}_Photo.jpg");
                        File.WriteAllBytes(imagePath, imageBytes);
                        Console.WriteLine($"Фото сохранено: {imagePath}");
                    }

                    // Сохранение аудио
                    if (audioBytes != null && audioBytes.Length > 0)
                    {
                        string audioPath = Path.Combine(outputFolder, $"{id}_Audio.mp3");
                        File.WriteAllBytes(audioPath, audioBytes);
                        Console.WriteLine($"Аудио сохранено: {audioPath}");
                    }

                    // Сохранение текста, если он не пустой
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        // The text file exists only when Imya is non-blank; the other sections are
                        // added only when non-blank. DateC and DateU are read as strings here,
                        // unlike the DateTime reads in LoadPhotoRecordsAsync, and are written as
                        // returned. Example: Imya "Bridge" with only DateC set gives the heading
                        // line, "Bridge", then the creation-date line ending in a newline. The
                        // edit-date line, when present, gets no trailing newline.
                        string textData = "Заголовок\n" + text + "\n";
                        if (!string.IsNullOrWhiteSpace(opisanie))
                            textData = textData + "Описание\n" + opisanie + "\n";
                        if (!string.IsNullOrWhiteSpace(coord))
                            textData = textData + "Координаты\n" + coord + "\n";
                        if (!string.IsNullOrWhiteSpace(DateC))
                            textData = textData + "Дата создания - " + DateC + "\n";
                        if (!string.IsNullOrWhiteSpace(DateU))
                            textData = textData + "Дата редактирования - " + DateU;

                        string textPath = Path.Combine(outputFolder, $"{id}_Text.txt");
                        File.WriteAllText(textPath, textData);
                        Console.WriteLine($"Текст сохранен: {textPath}");
                    }

                    viewPhoto.lblErr.Text = $"{viewPhoto.lblErr.Text}\nЗапись с {id} сохранена";
                }
                else
                {
                    // Если записей не найдено
                    viewPhoto.lblErr.Text = $"{viewPhoto.lblErr.Text}\nНет данных для ID: {id}";
                }
            }
        }
        catch (Exception ex)
        {
            // Catches failures in the query and file writes for this one Id only; the caller's
            // loop then moves on to the next Id.
            viewPhoto.lblErr.Text = viewPhoto.lblErr.Text + "\nОшибка при экспорте: " + ex.Message;
        }
    }
}

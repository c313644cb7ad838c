/*
 * Manages SQLite files in the folder GlobalVariables.dbPath and lists the current user's MySQL
 * tables on one page. LoadSQLiteFiles rebuilds both lists when the page is constructed, each time
 * it appears, and after every copy, rename, delete or table drop. Each file row's button opens an
 * action sheet that selects, renames or deletes that file, and selecting stores its name in
 * GlobalVariables.dbName. Table names are shown without the login prefix, and dropping a table
 * adds the prefix back. All shared state is read from GlobalVariables: dbPath, dbName, ConStr and
 * Loginvalue.
 */
using System.Collections.ObjectModel;
using System.Data;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using MySqlConnector;

using File = System.IO.File;

namespace GALDELIX
{

    public partial class AddBD : ContentPage
    {
        /// <summary>
        /// One row of the file list: the file name and its size already formatted as megabytes
        /// text.
        /// </summary>
        public class FileItem
        {
            public string FileName { get; set; }
            public string FileSize { get; set; }
        }
        /// <summary>
        /// Each load assigns a new collection here rather than clearing the old one, and the new
        /// instance is then given to the ListView as its ItemsSource.
        /// </summary>
        public ObservableCollection<FileItem> Files { get; set; }
        public AddBD()
        {
            InitializeComponent();
            LoadSQLiteFiles();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading on every appearance picks up changes made while the user was on another
            // page.
            LoadSQLiteFiles();
        }

        // Обработчик нажатия кнопки "Добавить БД"
        private async void OnClickAddDB (object sender, EventArgs e)
        {
            // Copies the database file bundled in the app package under this name.
            await CopyFileFromResourcesToDatabaseAsync("base.SQLite");
        }

        // Метод для копирования файла из ресурсов в папку "БД"
        public async Task CopyFileFromResourcesToDatabaseAsync(string fileName)
        {
            // Путь к папке "БД" на устройстве
            string targetFolder = GlobalVariables.dbPath;

            // Создание папки, если она не существует
            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }

            // Полный путь к целевому файлу
            string targetFile = Path.Combine(targetFolder, fileName);

            // Проверка, существует ли файл уже в целевой папке
            if (File.Exists(targetFile))
            {
                // An existing file is never overwritten; the user is told and the list is only
                // refreshed.
                await DisplayAlert("Копирование", $"Файл уже существует в {targetFile}", "Ok");
                LoadSQLiteFiles();
                return;
            }

            // Копирование файла из ресурсов
            using var inputStream = await FileSystem.OpenAppPackageFileAsync(fileName);
            // FileMode.Create makes a new file, and both streams are disposed when the method
            // returns.
            using var outputStream = new FileStream(targetFile, FileMode.Create, FileAccess.Write);
            await inputStream.CopyToAsync(outputStream);

            await DisplayAlert("Копирование", $"Файл {fileName} успешно скопирован в {targetFile}", "Ok");
            LoadSQLiteFiles();
        }


        // Загружает список файлов и отображает его на странице
        private async void LoadSQLiteFiles()
        {
            string folderPath = GlobalVariables.dbPath;
            // The label shows the folder path, and the action handlers reset it to the same value.
            lblResult.Text = folderPath;

            // Создаем папку, если она не существует
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // Запрашиваем разрешение на чтение файлов
            var status = await Permissions.RequestAsync<Permissions.StorageRead>();
            // When permission is denied, the method returns before either ItemsSource is set, so
            // both lists keep their previous contents.
            if (status != PermissionStatus.Granted)
            {
                await DisplayAlert("Ошибка", "Разрешение на чтение файлов не предоставлено", "OK");
                return;
            }

            // Получаем список файлов в папке
            string[] files = Directory.GetFiles(folderPath, "*.SQLite");
            // The collection expression creates an empty ObservableCollection.
            Files = [];

            // Добавляем файлы в список
            foreach (string file in files)
            {
                var fileInfo = new FileInfo(file);
                double fileSize = fileInfo.Length;
                // Size in bytes is divided twice by 1024 and rounded to three decimals, e.g.
                // 1,572,864 bytes gives 1.5 and shows "1.5 Мб".
                Files.Add(new FileItem
                {
                    FileName = fileInfo.Name,
                    FileSize = $"{Math.Round((fileSize / 1024.0 / 1024), 3)} Мб"
                });
            }
            // Устанавливаем список файлов в ListView
            FilesListView.ItemsSource = Files;

            // Filled from the MySQL server, not from the local files, and bound to the second
            // list.
            List<string> tableNames = [];
            try
            {
                // Подключаемся к базе данных 
                using (MySqlConnection connection = new(GlobalVariables.ConStr))
                {
                    await connection.OpenAsync();

                    using (MySqlCommand cmd = new("SHOW TABLES;", connection))
                    using (MySqlDataReader reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            string tableName = reader.GetString(0);
                            // Фильтруем таблицы текущего пользователя
                            if (tableName.StartsWith(GlobalVariables.Loginvalue + "_", StringComparison.Ordinal))
                            {
                                tableNames.Add(tableName.Substring((GlobalVariables.Loginvalue + "_").Length));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the exception message becomes an item in the table list instead
                // of a separate alert.
                tableNames.Add(ex.Message);
            }
            // Привязываем список таблиц к CollectionView
            tablesListView.ItemsSource = tableNames;
        }

        private async void OnButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // CommandParameter carries the FileItem bound to the clicked row.
                if (sender is Button button && button.CommandParameter is FileItem employee)
                {
                    string action = await DisplayActionSheet($"Действия с {employee.FileName}", "Отмена", null, "Выбрать", "Переименовать", "Удалить");
                    // With an empty file name the chosen action is ignored; a cancelled sheet
                    // falls to the default case.
                    if (!string.IsNullOrEmpty(employee.FileName))
                    {
                        switch (action)
                        {
                            case "Выбрать":
                                // Only the name is stored; the folder stays
                                // GlobalVariables.dbPath.
                                GlobalVariables.dbName = employee.FileName;
                                await DisplayAlert("Выбрать", "Эта БД выбрана для работы - " + employee.FileName, "ОК");
                                lblResult.Text = GlobalVariables.dbPath;
                                break;
                            case "Переименовать":
                                await RenameFile(employee.FileName, GlobalVariables.dbPath);
                                // Success is judged by the old path no longer existing, so a
                                // cancelled or failed rename leaves the file in place and shows no
                                // alert.
                                if (!File.Exists(Path.Combine(GlobalVariables.dbPath, employee.FileName)))
                                    await DisplayAlert("Переименовать", "Файл успешно переименован", "ОК");
                                lblResult.Text = GlobalVariables.dbPath;
                                break;
                            case "Удалить":
                                await DeleteFile(employee.FileName, GlobalVariables.dbPath);
                                // As with rename, the alert appears only when the file is actually
                                // gone, not when the user declined the confirmation.
                                if (!File.Exists(Path.Combine(GlobalVariables.dbPath, employee.FileName)))
                                    await DisplayAlert("Удалить", "Файл успешно удален", "ОК");
                                lblResult.Text = GlobalVariables.dbPath;
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Ошибка", "Не удалось получить данные файла.", "ОК");
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions that escape RenameFile and DeleteFile, such as errors other
                // than IOException from File.Move or File.Delete.
                await DisplayAlert("Ошибка", ex.Message, "ОК");
            }
        }

        // Обработчик нажатия кнопки "Удалить таблицу"
        private async void OnDeleteClicked(object sender, EventArgs e)
        {
            // CommandParameter holds the displayed table name, which has its login prefix removed.
            if (sender is Button button && button.CommandParameter is string dbName)
            {
                // Подтверждение удаления
                bool confirm = await DisplayAlert("Подтверждение",
                    $"Удалить базу данных '{dbName}'?",
                    "Да", "Нет");

                if (confirm)
                {
                    // The prefix is restored so the real table is dropped, e.g. "sales" becomes
                    // "ivan_sales".
                    await DeleteTableAsync(GlobalVariables.Loginvalue + "_" + dbName);
                }
            }
            else
            {
                await DisplayAlert("Ошибка", "Не удалось получить имя базы данных.", "ОК");
                return;
            }
        }

        // Метод для выполнения SQL-запроса на удаление таблицы
        private async Task DeleteTableAsync(string tableName)
        {
            try
            {
                using (var connection = new MySqlConnection(GlobalVariables.ConStr))
                {
                    await connection.OpenAsync();

                    // Backticks inside the name are doubled so it stays one quoted identifier,
                    // e.g. a`b becomes `a``b`.
                    string sql = $"DROP TABLE `{tableName.Replace("`", "``")}`;";

                    using (var cmd = new MySqlCommand(sql, connection))
                    {
                        await cmd.ExecuteNonQueryAsync();
                        await DisplayAlert("Успех", $"Таблица '{tableName}' удалена.", "OK");
                        // The reload also reruns SHOW TABLES, so the dropped table disappears from
                        // the table list.
                        LoadSQLiteFiles(); // Обновляем список файлов базы данных
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from connecting or dropping are reported here, so OnDeleteClicked never
                // sees them.
                await DisplayAlert("Ошибка", ex.Message, "OK");
            }
        }


        // Переименование БД
        public async Task RenameFile(string oldFileName, string directoryPath)
        {
            // Проверка существования файла
            string oldFilePath = Path.Combine(directoryPath, oldFileName);
            if (File.Exists(oldFilePath))
            {
                // Returns null when the user cancels, which the next check treats like an empty
                // name and does nothing.
                string newName = await DisplayPromptAsync($"Переименовать {oldFileName}", "Введите новое имя БД:", "OK", "Cancel");
                if (!string.IsNullOrEmpty(newName))
                {
                    // The suffix check is case-sensitive, so "archive" becomes "archive.SQLite"
                    // but "data.sqlite" becomes "data.sqlite.SQLite".
                    if (!newName.EndsWith(".SQLite"))
                    {
                        newName = newName + ".SQLite";
                    }

                    var newFilePath = Path.Combine(directoryPath, newName);
                    try
                    {
                        // Перемещение файла
                        File.Move(oldFilePath, newFilePath);
                        LoadSQLiteFiles();
                    }
                    catch (IOException ex)
                    {
                        await DisplayAlert("Error", $"Error renaming file: {ex.Message}", "OK");
                    }
                }
            }
            else
            {
                // Only reached if the file vanished between listing and this call.
                await DisplayAlert("File not found", $"File '{oldFileName}' not found in directory '{directoryPath}'!", "OK");
            }
        }


        // Удаление БД
        public async Task DeleteFile(string DelFile, string directoryPath)
        {
            // Проверка существования файла
            string filePath = Path.Combine(directoryPath, DelFile);
            if (File.Exists(filePath))
            {
                // Nothing is deleted unless the user confirms with "Yes".
                if (await DisplayAlert("Удалить файл?", $"Вы согласны с удалением файла '{DelFile}'?", "Yes", "No"))
                {
                    // Удаление файла
                    try
                    {
                        File.Delete(filePath);
                        // Refreshing right after deletion removes the row; a later choice of
                        // "Выбрать" for this name is no longer possible.
                        LoadSQLiteFiles();
                    }
                    catch (IOException ex)
                    {
                        await DisplayAlert("Error", $"Error deleting file: {ex.Message}", "OK");
                    }
                }
            }
            else
            {
                await DisplayAlert("File not found", $"File '{DelFile}' not found in directory '{directoryPath}'!", "OK");
            }
        }
    }
}

using System.Data;
using Microsoft.Extensions.Primitives;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
#if WINDOWS
using Microsoft.UI.Xaml.Input;
using Windows.UI.Popups;
#endif
using System.Linq;
using static Microsoft.Maui.Controls.Button;
using static Microsoft.Maui.Controls.CarouselView;
using Microsoft.Maui.Storage;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using System.Timers;
using Microsoft.Maui.Controls;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp;
using System.IO;
using Microsoft.Maui.Media;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using GALDELIX.Interfaces;

namespace GALDELIX;

public partial class AddPhoto : ContentPage
{
	/// <summary>
	/// Database Id values of bPhoto in the order SELECT returned them; selectRecord is an index
	/// into this list, not an Id. Most handlers read primaryKeys[selectRecord] directly, so the
	/// list must be non-empty and selectRecord in range before they run.
	/// </summary>
	public List<int> primaryKeys = new List<int>();
	private readonly System.Timers.Timer _timer;
	private readonly IAudioRecorderService _audioRecorder;
	private int maxSize = 300; // Максимальный размер (ширина или высота) миниатюры
	private bool viewImage = true;
	/// <summary>
	/// Position in primaryKeys of the record on screen. The default constructor leaves it at 1, so
	/// it only becomes meaningful after a database is chosen and GetAllPrimaryKeys or
	/// FilePicker_SelectedIndexChanged sets it.
	/// </summary>
	private int selectRecord = 1;

	/// <summary>
	/// Browse-and-add mode: the user picks a database file and can add photos from the gallery or
	/// camera.
	/// </summary>
	public AddPhoto()
	{
		InitializeComponent();
		SQLitePCL.Batteries.Init();
		// False makes OnAppearing fill filePicker from the database folder on every appearance.
		viewImage = false;

		// Elapsed runs on a thread-pool thread, so UpdateCoordinatesAsync posts its label changes
		// to the main thread. With AutoReset a new request can start every 200 ms even while the
		// previous one is still awaiting.
		_timer = new System.Timers.Timer(200); // Интервал в миллисекундах (200 мс)
		_timer.Elapsed += async (s, e) => await UpdateCoordinatesAsync();
		_timer.AutoReset = true;
		// Подписка на событие изменения размера окна
		SizeChanged += OnSizeChanged;
		mediaElement.MediaEnded += OnMediaEnded;
		AdjustGridLayout();
	}
	/// <summary>
	/// View mode for one known record: the picker holds only the given name and is locked, and
	/// adding photos is disabled.
	/// </summary>
	public AddPhoto(int selectedId, string dbFile, string picker)
	{
		InitializeComponent();
		SQLitePCL.Batteries.Init();
		// Заполнение filePicker кодом
		filePicker.Items.Add(picker);
		filePicker.SelectedItem = picker;
		// Заполнение primaryKeys для номеров записи
		GetAllPrimaryKeys(dbFile);
		// IndexOf returns -1 when selectedId is not in the table; selectRecord would then be -1
		// and any handler indexing primaryKeys would throw.
		int k = primaryKeys.IndexOf(selectedId);
		selectRecord = k;
		// True stops OnAppearing from reloading the picker, which would clear the single item
		// added here.
		viewImage = true;

		//Неактивные контролы
		filePicker.IsEnabled = false;
		btnGalereya.IsEnabled = false;
		btnPhoto.IsEnabled = false;

		_timer = new System.Timers.Timer(500); // Интервал в миллисекундах (500 мс)
		_timer.Elapsed += async (s, e) => await UpdateCoordinatesAsync();
		_timer.AutoReset = true;

		// Подписка на событие изменения размера окна
		SizeChanged += OnSizeChanged;
		mediaElement.MediaEnded += OnMediaEnded;
		AdjustGridLayout();

		// Выбор записи по primary key ключу
		LoadPhotos(selectedId, dbFile);
	}
	private void OnSizeChanged(object sender, EventArgs e)
	{
		AdjustGridLayout();
	}
	private void AdjustGridLayout()
	{
	}
	/// <summary>
	/// async void: exceptions after the first await are not observed by the caller. The key handler
	/// is attached to the first window's WinUI root so Escape works wherever focus is.
	/// </summary>
	protected override async void OnAppearing()
	{
		base.OnAppearing();
#if WINDOWS
		// Привязка события неактивности формы
		var window = Application.Current.Windows[0].Handler.PlatformView as Microsoft.UI.Xaml.Window;
		if (window?.Content is Microsoft.UI.Xaml.FrameworkElement rootElement)
		{
			rootElement.KeyDown += OnKeyDown;
			rootElement.Focus(Microsoft.UI.Xaml.FocusState.Programmatic);
		}
#endif
		if (viewImage == false)
		{
			if (!Directory.Exists(GlobalVariables.dbPath))
			{
				Directory.CreateDirectory(GlobalVariables.dbPath);
			}
			LoadSQLiteFiles();
			// Reselects the last used database only if that file is still in the folder listing.
			if (GlobalVariables.dbName != null && filePicker.Items.Contains(GlobalVariables.dbName))
			{
				filePicker.SelectedItem = GlobalVariables.dbName;
			}
			viewImage = false;
		}
		// Проверка разрешения для геолокации
		bool hasPermission = await CheckAndRequestLocationPermissionAsync();
		if (!hasPermission)
		{
			lblAccure.Text = "Нет разрешения на геолокацию";
		}
		else
		{
			await UpdateCoordinatesAsync(); // Первое обновление координат сразу
		}
		// The timer starts even without permission; each tick then just reports an error through
		// the catch branch.
		_timer.Start(); // Запуск таймера
	}
	protected override void OnDisappearing()
	{
		base.OnDisappearing();
#if WINDOWS
		// Отвязка события неактивности формы
		var window = Application.Current.Windows[0].Handler.PlatformView as Microsoft.UI.Xaml.Window;
		if (window?.Content is Microsoft.UI.Xaml.FrameworkElement rootElement)
		{
			// Detached here because OnAppearing attaches again on every appearance; without this
			// Escape would pop more than one page.
			rootElement.KeyDown -= OnKeyDown;
		}
#endif
		_timer.Stop(); // Остановка таймера при уходе со страницы
	}
#if WINDOWS
	private void OnKeyDown(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs e)
	{
		if (e.Key == Windows.System.VirtualKey.Escape)
		{
			// Закрываем текущую страницу
			MainThread.BeginInvokeOnMainThread(async () =>
			{
				// Does not pop the root page, so the navigation stack never becomes empty.
				if (this.Navigation.NavigationStack.Count > 1)
				{
					await this.Navigation.PopAsync();
				}
			});
		}
	}
#endif
	private async Task UpdateCoordinatesAsync()
	{
		try
		{
			var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.High));
			if (location != null)
			{
				MainThread.BeginInvokeOnMainThread(() =>
				{
					// Accuracy is a nullable double; the cast throws when it has no value, and
					// that lands in the catch as a coordinate error.
					lblAccure.Text = $"Точность: {Math.Round((double)location.Accuracy, 2)} м";
				});
			}
		}
		catch (Exception ex)
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				lblAccure.Text = $"Ошибка получения координат";
			});
		}
	}
	/// <summary>
	/// Asks the user only when the permission is not yet granted; returns true only for Granted.
	/// </summary>
	private async Task<bool> CheckAndRequestLocationPermissionAsync()
	{
		var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
		if (status != PermissionStatus.Granted)
		{
			status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
		}
		return status == PermissionStatus.Granted;
	}
	private void LoadSQLiteFiles()
	{
		// Lists only files ending in ".SQLite" directly in dbPath, not in subfolders.
		string[] files = Directory.GetFiles(GlobalVariables.dbPath, "*.SQLite");

		filePicker.Items.Clear(); // Очищаем Picker, если он уже содержит элементы

		foreach (var file in files)
		{
			string filePicker1 = Path.GetFileName(file);
			filePicker.Items.Add(filePicker1);
		}
	}
	private void OnZagolovokChanged(object sender, TextChangedEventArgs e)
	{
		int charCount = textEntry.Text?.Length ?? 0;
		// Only a warning; text longer than 50 is still passed to UpdateData whole, since nothing
		// here trims it.
		if (charCount > 50)
			charCountPrim.Text = "Лишний текст не будет сохранён";
		else
			charCountPrim.Text = $"Количество символов: {charCount} из 50";
	}
	/// <summary>
	/// Saves the title to the current record when the entry loses focus. Navigation handlers
	/// unfocus first so the edit is written to the record that was on screen.
	/// </summary>
	private async void OnTextEntryUnfocused(object? sender, Microsoft.Maui.Controls.FocusEventArgs e)
	{
		// Вызов и обновление БД
		if (primaryKeys.Count > 0)
		{
			if (filePicker.SelectedItem != null)
			{
				string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
				// Проверяем, существует ли файл БД
				if (!File.Exists(dbFile))
				{
					await DisplayAlert("Ошибка", "Файл базы данных не найден", "ОК");
				}
				else
				{
					// selectRecord must already point at the record being edited; the column name
					// is joined into the SQL text, so only fixed names are passed.
					await UpdateData("Imya", textEntry.Text, primaryKeys[selectRecord], dbFile);
				}
			}
			else
			{
				// Обработка случая, если элемент в filePicker не выбран
				await DisplayAlert("Ошибка", "Элемент не выбран в filePicker", "ОК");
			}
		}		
	}
	private async void OntextEditorUnfocused(object? sender, Microsoft.Maui.Controls.FocusEventArgs e)
	{
		// Вызов и обновление БД
		if (primaryKeys.Count > 0)
		{
			if (filePicker.SelectedItem != null)
			{
				string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
				// Проверяем, существует ли файл БД
				if (!File.Exists(dbFile))
				{
					await DisplayAlert("Ошибка", "Файл базы данных не найден", "ОК");
				}
				else
				{
					await UpdateData("Opisanie", textEditor.Text, primaryKeys[selectRecord], dbFile);
				}
			}
			else
			{
				// Обработка случая, если элемент в filePicker не выбран
				await DisplayAlert("Ошибка", "Элемент не выбран в filePicker", "ОК");
			}
		}
		
	}
	void OnTextChanged(object sender, TextChangedEventArgs e)
	{
		int charCount = textEditor.Text?.Length ?? 0;
		if (charCount > 500)
			charCountOpisanie.Text = "Лишний текст не будет сохранён";
		else
			charCountOpisanie.Text = $"Количество символов: {charCount} из 500";
	}
	/// <summary>
	/// Unfocusing first triggers the save handlers against the old record before primaryKeys is
	/// replaced.
	/// </summary>
	private void FilePicker_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (textEditor.IsFocused)
			textEditor.Unfocus();
		if (textEntry.IsFocused)
			textEntry.Unfocus();
		// Получаем выбранный файл SQLite
		if (filePicker.SelectedItem != null)
		{
			string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
			GetAllPrimaryKeys(dbFile);
			if (primaryKeys.Count > 0)
			{
				// Jumps to the last row in SELECT order, which with no ORDER BY is usually, not
				// surely, the newest insert.
				selectRecord = primaryKeys.Count - 1;
				LoadPhotos(primaryKeys.Last(), Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString()));
			}
		}
	}
	private void OnSelectPrevios(object sender, EventArgs e)
	{
		if (textEditor.IsFocused)
			textEditor.Unfocus();
		if (textEntry.IsFocused)
			textEntry.Unfocus();
		// Stops playback so the previous record's voice note does not keep playing over the new
		// record.
		mediaElement.Stop();
		mediaElement.IsVisible = false;
		// Stops at the first record; going past it would index -1.
		if( selectRecord > 0 && selectRecord <= primaryKeys.Count && filePicker.SelectedItem != null)
		{
			selectRecord--;
			LoadPhotos(primaryKeys[selectRecord], Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString()));
		}
	}
	private void OnSelectNext(object sender, EventArgs e)
	{
		if (textEditor.IsFocused)
			textEditor.Unfocus();
		if (textEntry.IsFocused)
			textEntry.Unfocus();
		mediaElement.Stop();
		mediaElement.IsVisible = false;
		// Stops at the last record; for 3 keys and selectRecord 2 nothing happens.
		if (primaryKeys.Count - 1 > selectRecord)
		{
			selectRecord++;
			LoadPhotos(primaryKeys[selectRecord], Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString()));
		}
	}
	private async void OnListClicked(object sender, EventArgs e)
	{
		try
		{
			if (filePicker.SelectedItem != null)
			{
				string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());

				List<string> imyaList = new List<string>();

				using (var connection = new SqliteConnection("Data Source=" + dbFile + ";Mode=ReadWriteCreate;"))
				{
					await connection.OpenAsync();

					// DISTINCT so repeated titles appear once; a NULL title becomes an empty entry
					// in the sheet.
					string selectQuery = "SELECT DISTINCT Imya FROM bPhoto ORDER BY Imya";
					using (var command = new SqliteCommand(selectQuery, connection))
					{
						using (var reader = await command.ExecuteReaderAsync())
						{
							while (await reader.ReadAsync())
							{
								string photoImya = !reader.IsDBNull(reader.GetOrdinal("Imya")) ? reader.GetString(reader.GetOrdinal("Imya")) : string.Empty;
								imyaList.Add(photoImya);
							}
						}
					}
				}
				if (imyaList.Count > 0)
				{
					string selectedImya = await DisplayActionSheet("Выберите элемент", "Отмена", null, imyaList.ToArray());
					// The action sheet returns the cancel text or null when dismissed; neither is
					// copied into the entry.
					if (selectedImya != "Отмена" && !string.IsNullOrEmpty(selectedImya))
					{
						// Setting the text does not save it; it is written only when the entry
						// loses focus.
						textEntry.Text = selectedImya; // Установка выбранного значения в Entry
					}
				}
				else
				{
					// Информация о том, что данных нет
					await DisplayAlert("Результаты", "Нет данных для отображения", "ОК");
				}
			}
			else
			{
				// Обработка случая, если элемент в filePicker не выбран
				await DisplayAlert("Ошибка", "Элемент не выбран в filePicker", "ОК");
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Ошибка", ex.Message, "ОК");
		}
	}
	private async void OnSelectDelete(object sender, EventArgs e)
	{
		try
		{
			mediaElement.Stop();
			mediaElement.IsVisible = false;
			if (filePicker.SelectedItem != null)
			{ 
				string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());

				// Проверяем, существует ли файл БД
				if (!File.Exists(dbFile))
				{
					await DisplayAlert("Ошибка", "Файл базы данных не найден", "ОК");
					return;
				}

				// Спрашиваем пользователя, действительно ли он хочет удалить фото
				if (await DisplayAlert("Удалить фото?", "Вы хотите удалить это фото?", "Да", "Нет"))
				{
					using (var connection = new SqliteConnection("Data Source=" + dbFile + ";Mode=ReadWriteCreate;"))
					{
						await connection.OpenAsync();

						string deleteQuery = "DELETE FROM bPhoto WHERE Id = @Id";
						using (var command = new SqliteCommand(deleteQuery, connection))
						{
							command.Parameters.AddWithValue("@Id", primaryKeys[selectRecord]);

							int rowsAffected = await command.ExecuteNonQueryAsync();

							if (rowsAffected > 0)
							{
								// Steps back one so the record before the deleted one is shown.
								// The clamps below cover deleting the first record (0 stays 0) and
								// an empty table, where the index becomes -1 but nothing loads.
								selectRecord--;
								GetAllPrimaryKeys(dbFile);
								if (selectRecord < 0) { selectRecord = 0; }
								if (selectRecord > (primaryKeys.Count - 1)) { selectRecord = (primaryKeys.Count - 1); }

								if (primaryKeys.Count > 0)
								{
									LoadPhotos(primaryKeys[selectRecord], Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString()));
								}

							}
							else
							{
								await DisplayAlert("Информация", "Запись с указанным Id не найдена", "ОК");
							}
						}
					}
				}
			}
			else
			{
				// Обработка случая, если элемент в filePicker не выбран
				await DisplayAlert("Ошибка", "Элемент не выбран в filePicker", "ОК");
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Ошибка", "Произошла ошибка: " + ex.Message, "ОК");
		}
	}
	private async void OnSelectPhotoClicked(object sender, EventArgs e)
	{
		// если что то играет то остановить
		mediaElement.Stop();
		mediaElement.IsVisible = false;
		var photo = await PickPhotoFromGalleryAsync();
		if (photo != null)
		{
			try
			{
				// Thumbnail is at most 300 on the longer side; the full-size bytes are stored
				// unchanged beside it.
				var smallPhoto = ResizeImage(photo, maxSize, maxSize); // Сжатие изображения
				await SaveImageToDatabaseAsync(photo, smallPhoto);
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", "Ошибка при получении фото из галереи: " + ex.Message, "OK");
			}
		}
	}
	private async void OnTakePhotoClicked(object sender, EventArgs e)
	{
		// Убрать фокус с текстовых полей
		if (textEditor.IsFocused)
			textEditor.Unfocus();
		if (textEntry.IsFocused)
			textEntry.Unfocus();
		// если что то играет то остановить
		mediaElement.Stop();
		mediaElement.IsVisible = false;
		if (filePicker.SelectedItem != null)
		{ 
			var photo = await TakePhotoWithCameraAsync();
			if (photo != null)
			{
				var smallPhoto = ResizeImage(photo, maxSize, maxSize); // Сжатие изображения
				await SaveImageToDatabaseAsync(photo, smallPhoto);
			}
		}
		else
		{
			await DisplayAlert("Error", "Не выбрана БД", "OK");
		}
	}
	/// <summary>
	/// Returns null when no database is chosen, the user cancels, or picking fails; the alert is
	/// shown here, so callers just skip null.
	/// </summary>
	public async Task<byte[]> PickPhotoFromGalleryAsync()
	{
		// Убрать фокус с текстовых полей
		if (textEditor.IsFocused)
			textEditor.Unfocus();
		if (textEntry.IsFocused)
			textEntry.Unfocus();
		// Использование MediaPicker для получения фото из галереи
		if(filePicker.SelectedItem == null)
		{
			await DisplayAlert("Error", "Не выбрана БД", "OK");
			return null;
		}
		try
		{
			var fileResult = await MediaPicker.PickPhotoAsync();
			if (fileResult != null)
			{
				using (var stream = await fileResult.OpenReadAsync())
				{
					return StreamToByteArray(stream);
				}
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", "Ошибка при получении фото из галереи: " + ex.Message, "OK");
		}

		return null;
	}
	public async Task<byte[]> TakePhotoWithCameraAsync()
	{
		try
		{
			var photo = await MediaPicker.CapturePhotoAsync();
			if (photo != null)
			{
				using (var stream = await photo.OpenReadAsync())
				{
					return StreamToByteArray(stream);
				}
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Error", "Ошибка при получении фото с камеры: " + ex.Message, "OK");
		}
		return null;
	}
	/// <summary>
	/// Copies the whole stream into memory; for large photos this holds the full image bytes twice
	/// until ToArray returns.
	/// </summary>
	private byte[] StreamToByteArray(Stream stream)
	{
		using (var memoryStream = new MemoryStream())
		{
			stream.CopyTo(memoryStream);
			return memoryStream.ToArray();
		}
	}
	/// <summary>
	/// Scales by the smaller of the two ratios so both sides fit while keeping aspect ratio.
	/// Example: 4000x3000 with max 300 gives ratios 0.075 and 0.1, so 300x225. Images smaller than
	/// the box are enlarged. Output is always JPEG whatever the input format.
	/// </summary>
	public static byte[] ResizeImage(byte[] imageData, int maxWidth, int maxHeight)
	{
		using (var inputStream = new MemoryStream(imageData))
		using (var image = SixLabors.ImageSharp.Image.Load(inputStream))
		{
			int originalWidth = image.Width;
			int originalHeight = image.Height;

			float ratioX = (float)maxWidth / originalWidth;
			float ratioY = (float)maxHeight / originalHeight;
			float ratio = Math.Min(ratioX, ratioY);

			// Casting truncates, so a very thin image can round a side down to 0.
			int newWidth = (int)(originalWidth * ratio);
			int newHeight = (int)(originalHeight * ratio);

			image.Mutate(x => x.Resize(newWidth, newHeight));

			using (var outputStream = new MemoryStream())
			{
				image.SaveAsJpeg(outputStream);
				return outputStream.ToArray();
			}
		}
	}
	public async Task SaveImageToDatabaseAsync(byte[] Photo, byte[] smallPhoto)
	{
		// Проверяем Zagolovok
 		string Zagolovok = string.IsNullOrWhiteSpace(textEntry.Text) ? "Заголовок" : textEntry.Text;
		// Throws when no database is selected; both callers check SelectedItem first.
		string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());

		// Проверяем, существует ли файл
		if (File.Exists(dbFile))
		{
			using (var connection = new SqliteConnection("Data Source=" + dbFile + ";Mode=ReadWriteCreate;"))
			{
				try
				{
					await connection.OpenAsync();
					string insertQuery = @"
					INSERT INTO bPhoto (Imya, Photo, SmallPhoto, DateC, DateU) 
					VALUES (@Imya, @Photo, @SmallPhoto, @DateC, @DateU)";
					using (var command = new SqliteCommand(insertQuery, connection))
					{
						command.Parameters.AddWithValue("@Imya", Zagolovok);
						command.Parameters.AddWithValue("@Photo", Photo);
						command.Parameters.AddWithValue("@SmallPhoto", smallPhoto);
						// Dates are stored as local-time text in a sortable form, so string order
						// matches time order.
						command.Parameters.AddWithValue("@DateC", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
						command.Parameters.AddWithValue("@DateU", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
						await command.ExecuteNonQueryAsync();
						// GetAllPrimaryKeys also shows the last record, so the new photo appears;
						// then the index is moved to the end to match it.
						GetAllPrimaryKeys(dbFile);
						selectRecord = primaryKeys.Count - 1;
					}
				}
				catch (Exception ex)
				{
					await DisplayAlert("Error", "Ошибка при сохранении в базу данных: " + ex.Message, "OK");
				}
			}
		}
		else
		{
			// Если файл не найден, выводим сообщение
			await DisplayAlert("File not found", $"File '{filePicker.SelectedItem.ToString()}' not found in directory '{GlobalVariables.dbPath}'!", "OK");
		}
	}
	/// <summary>
	/// column is joined straight into the SQL, so callers must pass only fixed names from this file
	/// (Imya, Opisanie, Coord, Voice). value may be DBNull.Value to clear a column. Sets both DateU
	/// and UText to now.
	/// </summary>
	public async Task UpdateData(string column, object value, int index, string dPuth)
	{
		try
		{
			using (var connection = new SqliteConnection("Data Source=" + dPuth + ";Mode=ReadWriteCreate;"))
			{
				connection.Open();
				string query = "UPDATE bPhoto SET " + column + " = @text, DateU = @DateU, UText = @UText WHERE Id = @id";
				using (var command = new SqliteCommand(query, connection))
				{
					command.Parameters.AddWithValue("@text", value);
					command.Parameters.AddWithValue("@DateU", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					command.Parameters.AddWithValue("@UText", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					command.Parameters.AddWithValue("@id", index);
					command.ExecuteNonQuery();
				}
			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Ошибка", "Произошла ошибка: " + ex.Message, "ОК");
		}
	}
	public ImageSource ConvertByteArrayToImageSource(byte[] imageData)
	{
		if (imageData == null || imageData.Length == 0)
			return null;

		return ImageSource.FromStream(() => new MemoryStream(imageData));
	}
	/// <summary>
	/// Replaces the shared list, shows the last record, and clamps selectRecord into range when the
	/// table shrank. On an empty table it leaves selectRecord unchanged.
	/// </summary>
	public List<int> GetAllPrimaryKeys(string databasePath)
	{
		primaryKeys.Clear(); // Очищаем список перед каждым вызовом

		using (var connection = new SqliteConnection("Data Source=" + databasePath + ";Mode=ReadWriteCreate;"))
		{
			connection.Open();

			// Запрос для получения всех значений первичных ключей (Id)
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "SELECT Id FROM bPhoto";

				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						primaryKeys.Add(reader.GetInt32(0)); // Индекс 0 - первый столбец (Id)
					}
				}
			}
		}
		if (primaryKeys.Count > 0)
		{
			// Needs filePicker.SelectedItem even though databasePath is passed in; null here
			// throws.
			LoadPhotos(primaryKeys.Last(), Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString()));
			if(selectRecord > primaryKeys.Count - 1)
			{
				selectRecord = primaryKeys.Count - 1; // Позиция выбранной записи
			}
		}		
		return primaryKeys;
	}
	/// <summary>
	/// async void: callers continue before the record finishes loading, so the screen may update
	/// after later code runs. Missing Id shows nothing and keeps the previous contents.
	/// </summary>
	private async void LoadPhotos(int nomer, string dbFile)
	{
		// Показывает запись по primary key ключу
		try
		{
			using (var connection = new SqliteConnection("Data Source=" + dbFile + ";Mode=ReadWriteCreate;"))
			{
				await connection.OpenAsync();
				string query = "SELECT Id, Imya, Photo, Opisanie, Coord, Voice, DateC, DateU FROM bPhoto WHERE Id = @Id";
				using (var command = new SqliteCommand(query, connection))
				{
					command.Parameters.AddWithValue("@Id", nomer);
					using (var reader = await command.ExecuteReaderAsync())
					{
						if (await reader.ReadAsync())
						{
							textEntry.Text = !reader.IsDBNull(reader.GetOrdinal("Imya")) ? reader.GetString(reader.GetOrdinal("Imya")) : string.Empty;

							// Casting assumes Photo is never NULL; a NULL photo throws and ends up
							// in the alert.
							byte[] photoData = (byte[])reader["Photo"];
							// Преобразуем данные в ImageSource
							smallImage.Source = ImageSource.FromStream(() => new MemoryStream(photoData));

							lblCoord.Text = !reader.IsDBNull(reader.GetOrdinal("Coord")) ? reader.GetString(reader.GetOrdinal("Coord")) : "Координаты";

							textEditor.Text = !reader.IsDBNull(reader.GetOrdinal("Opisanie")) ? reader.GetString(reader.GetOrdinal("Opisanie")) : string.Empty;

							// Проверка на существование voice аудио в базе данных
							if (!reader.IsDBNull(reader.GetOrdinal("Voice")))
							{
								byte[] voiceData = (byte[])reader["Voice"];
								// Иконка играть
								var iconPlay = new FontImageSource
								{
									FontFamily = "FontAwesome",
									Size = 25,
									Color = (Microsoft.Maui.Graphics.Color)Application.Current.Resources["Primary"],
									Glyph = "\uf04b"
								};
								// The button icon tells the user whether a voice note exists: play
								// when it does, microphone when it does not.
								btnAddVoice.ImageSource = iconPlay;
							}
							else
							{
								// Иконка добавить
								var iconPlay = new FontImageSource
								{
									FontFamily = "FontAwesome",
									Size = 25,
									Color = (Microsoft.Maui.Graphics.Color)Application.Current.Resources["Math"],
									Glyph = "\uf130"
								};
								btnAddVoice.ImageSource = iconPlay;
								}
							}
					}
				}
			}
			smallImage.Aspect = Aspect.AspectFit;
		}
		catch (Exception ex)
		{
			await DisplayAlert("Ошибка", ex.Message, "ОК");
		}
	}
	private async void OnAddCoordClicked(object sender, EventArgs e)
	{
		// Обновление Геолокации
		// Проверяем, существует ли выборка
		if (primaryKeys.Count > 0)
		{
			if (filePicker.SelectedItem != null)
			{
				string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
				// Проверяем, существует ли файл БД
				if (!File.Exists(dbFile))
				{
					await DisplayAlert("Ошибка", "Файл базы данных не найден", "ОК");
				}
				else
				{
					try
					{
						// Прогресс
						lblCoord.Text = "Определение...";
						var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best));
						// Value Coord
						string valCoord = "Поиск";
						if (location != null)
						{	MainThread.BeginInvokeOnMainThread(() =>
							{
								lblAccure.Text = $"Точность: {location.Accuracy} м";
							}); 
							valCoord = $"Lat.{location.Latitude}\nLong.{location.Longitude}\nAc.{Math.Round((double)location.Accuracy, 2)}";
							// Обновляем БД
							await UpdateData("Coord", valCoord, primaryKeys[selectRecord], dbFile);
						}
						// Обновляем Label
						lblCoord.Text = valCoord;
					}
					catch (Exception ex)
					{
						lblCoord.Text = ex.Message;
					}
				}
			}
			else
			{
				await DisplayAlert("Ошибка", "Элемент не выбран в filePicker", "ОК");
			}
		}
	}
	private async void OnDelCoordClicked(object sender, EventArgs e)
	{
		if (filePicker.SelectedItem != null)
		{
			string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
			// Проверяем, существует ли файл БД
			if (!File.Exists(dbFile))
			{
				await DisplayAlert("Ошибка", "Файл базы данных не найден", "ОК");
			}
			else
			{			
				// Обновляем БД
				if (selectRecord >= 0 && selectRecord < primaryKeys.Count)
				{
					await UpdateData("Coord", DBNull.Value, primaryKeys[selectRecord], dbFile);
					// Обновляем Label
					lblCoord.Text = string.Empty;
				}
			}
		}
		else
		{
			await DisplayAlert("Ошибка", "Элемент не выбран в filePicker", "ОК");
		}
	}
	/// <summary>
	/// Press plays the stored note. With no stored audio it only shows a message; nothing is
	/// recorded here.
	/// </summary>
	private async void StartRecording_Pressed(object sender, EventArgs e)
	{
		// нажатие кнопки - добавить или воспроизвести голосовое
		//Если записей нет, выводит сообщение
		if (primaryKeys.Count == 0)
		{
			await DisplayAlert("Запись", "Для начала надо добавить изображение, а уж потом описание", "Ok");
			return;
		}		
		try
		{ 
			//Проигрывем аудио
			// Получение аудиотрека из базы данных
			var audioData = await GetAudioByIdAsync(primaryKeys[selectRecord]);
			if (audioData != null)
			{
				// Сохраняем аудио во временный файл
				string audioFileName = $"{GlobalVariables.dbName} - {primaryKeys[selectRecord]}.mp3"; // GlobalVariables.dbName - имя базы данных primaryKeys[selectRecord] - primary key номер записи
				string audioPath = await SaveAudioToTempFileAsync(audioData, audioFileName);
				Console.WriteLine("Audio path: " + audioPath);
				{ 
					// Остановка воспроизведения
					mediaElement.Pause();
					// Сброс источника
					mediaElement.Source = null;
					// Добавьте задержку, чтобы убедиться, что источник сброшен
					await Task.Delay(100); // 100 миллисекунд - настройте задержку по мере необходимости
					// Установка новой песни и её воспроизведение
					mediaElement.Source = audioPath;
					// Source is cleared and then set again after a short wait so that the player
					// reloads even when the path is the same as last time.
					mediaElement.IsVisible = true;
					mediaElement.Play();
				}
			}
			else
			{
				await DisplayAlert("Запись", "Функция записи работает только на Android", "Ok");			}
		}
		catch (Exception ex)
		{
			await DisplayAlert("Ошибка", "Произошла ошибка: " + ex.Message, "ОК");
			Console.WriteLine($"Ошибка: {ex.ToString()}");
		}
	}
	/// <summary>
	/// Only reads the audio again; the result is discarded and nothing is saved.
	/// </summary>
	private async void StopRecording_Released(object sender, EventArgs e)
	{
		if (primaryKeys.Count > 0)
			await GetAudioByIdAsync(primaryKeys[selectRecord]);
	}
	private async Task<byte[]> GetAudioFileAsBytesAsync(string filePath)
	{

		try
		{
			byte[] audioData = await File.ReadAllBytesAsync(filePath);
			return audioData;
		}
		catch (Exception ex)
		{
			await DisplayAlert("Ошибка", $"Ошибка при чтении файла: {ex.Message} путь {filePath}.", "Ok");
			return null;
		}
	}
	public async Task SaveAudioToDatabaseAsync(byte[] audioData)
	{
		string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
		using (var connection = new SqliteConnection("Data Source=" + dbFile + ";Mode=ReadWriteCreate;"))
		{
			await connection.OpenAsync();
			string updateQuery = "UPDATE bPhoto SET Voice = @AudioData, DateU = @DateU, UText = @UText WHERE Id = @id";
			using (var command = new SqliteCommand(updateQuery, connection))
			{
				command.Parameters.AddWithValue("@AudioData", audioData);
				command.Parameters.AddWithValue("@DateU", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				command.Parameters.AddWithValue("@UText", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				command.Parameters.AddWithValue("@id", primaryKeys[selectRecord]);
				await command.ExecuteNonQueryAsync();
			}
		}
	}

	public void DeleteAudioFile(string filePath)
	{
		try
		{
			// Проверяем, существует ли файл
			if (File.Exists(filePath))
			{
				// Удаляем файл
				File.Delete(filePath);
			}
		}
		catch (Exception ex)
		{
			// Обработка ошибок при удалении файла
			Console.WriteLine("Ошибка при удалении файла: " + ex.Message);
		}
	}
	private async void StopRecording_Clicked(object sender, EventArgs e)
	{
		if (filePicker.SelectedItem != null)
		{
			string dbFile = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem.ToString());
			// Проверяем, существует ли файл БД
			if (!File.Exists(dbFile))
			{
				await DisplayAlert("Ошибка", "Файл базы данных не найден", "ОК");
				return;
			}
			// Спросить удаление
			if (selectRecord >= 0 && selectRecord < primaryKeys.Count && await DisplayAlert("Удалить?", "Вы желаете удалить голосовое сообщение?", "Yes", "No"))
			{
				// Удаляем в БД
				await UpdateData("Voice", DBNull.Value, primaryKeys[selectRecord], dbFile);
				// Иконка добавить
				var iconPlay = new FontImageSource
				{
					FontFamily = "FontAwesome",
					Size = 25,
					Color = (Microsoft.Maui.Graphics.Color)Application.Current.Resources["Math"],
					Glyph = "\uf130"
				};
				btnAddVoice.ImageSource = iconPlay;
			}
		}
		else
		{
			await DisplayAlert("Ошибка", "Элемент не выбран в filePicker", "ОК");
		}
	}
	/// <summary>
	/// Opens with Mode=ReadWrite, so a missing file throws instead of creating an empty database.
	/// Returns null for NULL or zero-length audio, so callers need only test for null.
	/// </summary>
	private async Task<byte[]> GetAudioByIdAsync(int id)
	{
		byte[] audioData = null;
		string filePath = Path.Combine(GlobalVariables.dbPath, filePicker.SelectedItem?.ToString()  ?? throw new Exception("Файл базы данных не выбран."));

		using (var connection = new SqliteConnection($"Data Source=" + filePath + ";Mode=ReadWrite;"))
		{
			await connection.OpenAsync();
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "SELECT Voice FROM bPhoto WHERE Id = @Id";
				command.Parameters.AddWithValue("@Id", id);

				var result = await command.ExecuteScalarAsync();
				if (result != null && result != DBNull.Value)
				{
					audioData = (byte[])result;
				}
			}
		}

		// Проверка на null или пустое значение перед возвратом
		if (audioData == null || audioData.Length == 0)
		{
			audioData = null; // Гарантирует, что метод всегда возвращает null при отсутствии данных
		}

		return audioData;
	}
	private async Task<string> SaveAudioToTempFileAsync(byte[] audioData, string fileName)
	{
		// Overwrites any earlier file with the same name in the app cache.
		var tempPath = Path.Combine(FileSystem.CacheDirectory, fileName);
		await File.WriteAllBytesAsync(tempPath, audioData);
		return tempPath;
	}
	/// <summary>
	/// MediaEnded may come from a non-UI thread, so the change to visibility is posted to the main
	/// thread.
	/// </summary>
	private void OnMediaEnded(object sender, EventArgs e)
	{
		// Выполняется, когда воспроизведение аудио завершено
		MainThread.BeginInvokeOnMainThread(() =>
		{
			// Скрываем аудиопроигрыватель
			mediaElement.IsVisible = false;
		});
	}
}

/*
 * Page code-behind with three button handlers: one picks a folder through a reused
 * FolderPickerService, stores it in the shared GlobalVariables.dbPath and shows the path, while
 * the other two open WhatsApp or Telegram through Launcher and show an error alert if opening
 * throws.
 */
using Microsoft.Maui.ApplicationModel;
using System;
using GALDELIX;
using GALDELIX.Services;

namespace GALDELIX
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and reused by every folder pick.
        /// </summary>
        private readonly FolderPickerService _folderPickerService;

        public MainPage()
        {
            InitializeComponent();
            _folderPickerService = new FolderPickerService();
        }

        private async void OnPickFolderButtonClicked(object? sender, EventArgs e)
        {
            try
            {
                var folderPath = await _folderPickerService.PickFolderAsync();
                // A null or empty result leaves dbPath unchanged and shows no alert.
                if (!string.IsNullOrEmpty(folderPath))
                {
                    // Static shared field, so other code reading dbPath sees this folder from now
                    // on.
                    GlobalVariables.dbPath = folderPath;
                    await DisplayAlert("Путь к папке", folderPath, "OK");

                }
            }
            catch (Exception ex)
            {
                // Catching here keeps exceptions from escaping the async void handler, where they
                // would go unhandled.
                await DisplayAlert("Ошибка", "Не удалось выбрать папку: " + ex.Message, "OK");
            }
        }

        private async void OnSendMessageClicked(object? sender, EventArgs e)
        {
            string message = "Ваше сообщение здесь";
            string phoneNumber = "+996000000000"; // Пример номера телефона

            // Открываем чат WhatsApp
            string url = $"whatsapp://send?phone={phoneNumber}&text={Uri.EscapeDataString(message)}";

            try
            {

                await Launcher.OpenAsync(url); // Открываем WhatsApp с заранее заготовленным сообщением

            }
            catch (Exception)
            {

                // Any failure to open the link is reported as WhatsApp missing, whatever the real
                // exception.
                await DisplayAlert("Ошибка", "WhatsApp не установлен на устройстве.", "OK");
            }
        }
        private async void OnSendTelegramMessageClicked(object? sender, EventArgs e)
        {
            string telegramChatLink = "https://t.me/+EXAMPLEINVITE";

            try
            {
                await Launcher.OpenAsync(new Uri(telegramChatLink)); // Открываем Telegram по ссылке
            }
            catch (Exception)
            {
                // As above, every exception is shown as Telegram not being installed.
                await DisplayAlert("Ошибка", "Telegram не установлен на устройстве.", "OK");
            }
        }
    }
}

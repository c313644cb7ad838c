/*
 * Shell with a permanently shown side menu that takes over the back button: on the main page it
 * asks before quitting the app, and on any other page it returns to the main page.
 */
namespace GALDELIX;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        FlyoutBehavior = FlyoutBehavior.Locked;// переменная для меню слева(FlyoutBehavior.Flyout - нет меню FlyoutBehavior.Locked - есть меню)
    }

    [Obsolete]
    protected override bool OnBackButtonPressed()
    {
        if (Shell.Current.CurrentState.Location.ToString().Contains("MainPage"))
        {
            // The dialog runs asynchronously, so true is returned at once to stop the default back
            // action before the user answers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool exit = await Application.Current.MainPage.DisplayAlert("Подтверждение", "Вы уверены, что хотите выйти?", "Да", "Нет");
                if (exit)
                {
                    Application.Current.Quit();
                }
            });
            return true;
        }
        else
        {
            // The navigation is not awaited, and returning true stops the system's own back
            // handling.
            Shell.Current.GoToAsync("//MainPage");
            return true;
        }
    }
}

namespace GALDELIX;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }

    // The app's one window holds the flyout shell.
    protected override Window CreateWindow(IActivationState activationState) => new Window(new AppShell());
}

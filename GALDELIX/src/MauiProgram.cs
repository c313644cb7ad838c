/*
 * Builds the MAUI app: registers App as the root, adds three fonts under aliases that markup
 * refers to, and enables the toolkit's media element before building.
 */
using CommunityToolkit.Maui;

namespace GALDELIX;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("fa_solid.ttf", "FontAwesome");
            })
            .UseMauiCommunityToolkitMediaElement();


        return builder.Build();
    }
}

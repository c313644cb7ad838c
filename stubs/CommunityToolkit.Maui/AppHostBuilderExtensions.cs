// Stand-in for CommunityToolkit.Maui's builder extension: no platform here, so MediaElement has no handler to register.
namespace CommunityToolkit.Maui;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder UseMauiCommunityToolkitMediaElement(this MauiAppBuilder builder) => builder;
}

// Stand-in for CommunityToolkit.Maui's FolderPicker: the platform (here stubs/MauiHost) sets the picker through SetDefault.
namespace CommunityToolkit.Maui.Storage;

public sealed record Folder(string Path, string Name);

public sealed record FolderPickerResult(Folder? Folder, Exception? Exception)
{
    public bool IsSuccessful => Exception is null;
}

public interface IFolderPicker
{
    Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default);
}

public static class FolderPicker
{
    static IFolderPicker? defaultImplementation;

    /// <summary>The platform's picker; without one every pick fails.</summary>
    public static IFolderPicker Default => defaultImplementation ?? new Unsupported();

    public static void SetDefault(IFolderPicker? implementation) => defaultImplementation = implementation;

    sealed class Unsupported : IFolderPicker
    {
        public Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(new FolderPickerResult(null, new PlatformNotSupportedException("No folder picker on this platform.")));
    }
}

using CommunityToolkit.Maui.Storage;

namespace GALDELIX.Services;

/// <summary>
/// Asks the platform's folder picker for a folder.
/// </summary>
public class FolderPickerService
{
    /// <summary>
    /// The chosen folder's path, or an empty string when the pick is cancelled or fails.
    /// </summary>
    public async Task<string> PickFolderAsync()
    {
        var result = await FolderPicker.Default.PickAsync(CancellationToken.None);
        return result.IsSuccessful ? result.Folder.Path : string.Empty;
    }
}

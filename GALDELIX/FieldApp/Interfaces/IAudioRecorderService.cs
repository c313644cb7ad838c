namespace GALDELIX.Interfaces;

/// <summary>
/// Voice recording, which only the Android build offers; AddPhoto holds one but calls none of it.
/// </summary>
public interface IAudioRecorderService
{
}

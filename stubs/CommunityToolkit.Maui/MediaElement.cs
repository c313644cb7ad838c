// Stand-in for CommunityToolkit.Maui's MediaElement: no sound plays; Play() reports the source and the clip ends at once.
using CommunityToolkit.Maui.Core.Primitives;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Core.Primitives
{
    public enum MediaElementState { None, Playing, Paused, Stopped }
}

namespace CommunityToolkit.Maui.Views
{
    /// <summary>A media source: a file path or an address.</summary>
    public sealed class MediaSource
    {
        public MediaSource(string path) => Path = path;

        public string Path { get; }

        public static implicit operator MediaSource?(string? path) => path is null ? null : new MediaSource(path);

        public override string ToString() => Path;
    }

    public class MediaElement : View
    {
        public MediaSource? Source { get; set; }

        public MediaElementState CurrentState { get; private set; }

        public event EventHandler? MediaEnded;

        /// <summary>
        /// Unlike the toolkit's MediaElement, Play is already Stopped when it returns, and it
        /// raises MediaEnded on the caller before returning; a null Source does nothing.
        /// </summary>
        public void Play()
        {
            if (Source is null)
                return;
            CurrentState = MediaElementState.Playing;
            var size = File.Exists(Source.Path) ? $"{new FileInfo(Source.Path).Length} bytes, " : "";
            Console.WriteLine($"[media] {Source} ({size}no sound on this platform)");
            CurrentState = MediaElementState.Stopped;
            MediaEnded?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            if (CurrentState == MediaElementState.Playing)
                CurrentState = MediaElementState.Paused;
        }

        public void Stop() => CurrentState = MediaElementState.Stopped;
    }
}

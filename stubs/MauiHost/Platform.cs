// Stand-in for the MAUI platform services that throw or never return on plain net10.0: each is set through MAUI's own hook.
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using CommunityToolkit.Maui.Storage;
using HarmonyLib;
using Microsoft.Maui.Controls.Internals;

namespace MauiHost;

static class Platform
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    /// <summary>Typed `answer` lines, taken in order by the next dialog or picker.</summary>
    static readonly ConcurrentQueue<string> Answers = new();

    /// <summary>Where the device is: an answer "lat lon" moves it there; before any, its place is unknown.</summary>
    static Location position;

    public static void Answer(string text)
    {
        var parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 2 && double.TryParse(parts[0], CultureInfo.InvariantCulture, out var lat) && double.TryParse(parts[1], CultureInfo.InvariantCulture, out var lon))
            position = new Location(lat, lon) { Accuracy = 5, Timestamp = DateTimeOffset.Now };
        else
            Answers.Enqueue(text);
    }

    // The host's own folders: app data (preferences) and cache, under the user's local data folder.
    static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GALDELIX");

    public static void Install(Loop loop)
    {
        // A desktop has the user's documents folder, where the app keeps its databases.
        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
        DispatcherProvider.SetCurrent(loop);
        Hook(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => !loop.IsDispatchRequired), (Action<Action>)(a => loop.Dispatch(a)));
        Hook(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(Root, "data", "preferences.json")));
        Hook(typeof(FileSystem), "SetCurrent", new HostFileSystem());
        Hook(typeof(Launcher), "SetDefault", new HostLauncher());
        Hook(typeof(MediaPicker), "SetDefault", new HostMediaPicker());
        Hook(typeof(Geolocation), "SetDefault", new HostGeolocation());
        FolderPicker.SetDefault(new HostFolderPicker());
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new FontSizes());
        // Permissions has no hook: the desktop grants every one, so its platform checks are patched to say so.
        var harmony = new Harmony("MauiHost");
        var granted = new HarmonyMethod(typeof(Platform).GetMethod(nameof(Granted), Any));
        harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod("CheckStatusAsync"), prefix: granted);
        harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod("RequestAsync"), prefix: granted);
        // Picked files are plain files here, and open as such.
        harmony.Patch(typeof(FileBase).GetMethod("PlatformOpenReadAsync", Any), prefix: new HarmonyMethod(typeof(Platform).GetMethod(nameof(OpenRead), Any)));
    }

    /// <summary>
    /// Every permission check and request resolves to Granted without asking, where MAUI asks the
    /// operating system; returning false makes Harmony skip the original method.
    /// </summary>
    static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }

    static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    static void Hook(Type type, string method, params object[] args) => type.GetMethod(method, Any).Invoke(null, args);

    /// <summary>Answers the window's alerts, action sheets and prompts from the typed answers.</summary>
    public static void Attach(Window window)
    {
        var controls = typeof(Window).Assembly;
        var subscription = controls.GetType("Microsoft.Maui.Controls.Platform.IAlertManagerSubscription");
        var fallback = Expression.Lambda(typeof(Func<>).MakeGenericType(subscription), Expression.Constant(null, subscription)).Compile();
        var dialogs = Activator.CreateInstance(controls.GetType("Microsoft.Maui.Controls.Platform.DelegateAlertSubscription"),
            (Func<Page, AlertArguments, Task<bool>>)Alert, (Func<Page, ActionSheetArguments, Task<string>>)ActionSheet,
            (Func<Page, PromptArguments, Task<string>>)Prompt, fallback);
        var manager = typeof(Window).GetProperty("AlertManager", Any).GetValue(window);
        manager.GetType().GetField("_subscription", Any).SetValue(manager, dialogs);
    }

    static string Ask(string prompt)
    {
        Console.WriteLine(prompt);
        var answer = Answers.TryDequeue(out var a) ? a : null;
        if (answer != null)
            Console.WriteLine("  > " + answer);
        return answer;
    }

    static Task<bool> Alert(Page page, AlertArguments a)
    {
        var answer = Ask($"alert: {a.Title}: {a.Message} [{string.Join("] [", new[] { a.Accept, a.Cancel }.Where(b => b != null))}]");
        // With no queued answer, the alert counts as accepted whenever it has an accept button,
        // where MAUI waits for a tap; a typed answer gives true only if it equals the accept text.
        return Task.FromResult(answer == null ? a.Accept != null : answer == a.Accept);
    }

    /// <summary>
    /// A typed answer is returned as it is, even one that names no button; with none queued, the
    /// sheet gives its cancel text.
    /// </summary>
    static Task<string> ActionSheet(Page page, ActionSheetArguments a) =>
        Task.FromResult(Ask($"sheet: {a.Title} [{string.Join("] [", a.Buttons.Append(a.Destruction).Append(a.Cancel).Where(b => b != null))}]") ?? a.Cancel);

    /// <summary>
    /// This is never null here: with no queued answer, the prompt returns its initial value or an
    /// empty string, where MAUI gives null on cancel.
    /// </summary>
    static Task<string> Prompt(Page page, PromptArguments a) =>
        Task.FromResult(Ask($"prompt: {a.Title}: {a.Message}") ?? a.InitialValue ?? "");

    /// <summary>A path from the answers, or null (cancelled) when none is queued.</summary>
    static string PickPath(string what) => Ask(what + ":");

    /// <summary>Font sizes named in XAML ("Title", "Micro", …), in points.</summary>
    sealed class FontSizes : IFontNamedSizeService
    {
        /// <summary>
        /// The sizes are fixed: the element type and useOldSizes are ignored.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Subtitle => 20, NamedSize.Title => 24, NamedSize.Header => 46, _ => 14,
        };
    }

    sealed class FilePreferences(string file) : IPreferences
    {
        readonly Dictionary<string, JsonElement> values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new();

        static string Key(string key, string sharedName) => sharedName == null ? key : sharedName + "/" + key;

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public bool ContainsKey(string key, string sharedName = null) => values.ContainsKey(Key(key, sharedName));

        public void Remove(string key, string sharedName = null)
        {
            values.Remove(Key(key, sharedName));
            Save();
        }

        public void Clear(string sharedName = null)
        {
            foreach (var key in values.Keys.Where(k => sharedName == null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
                values.Remove(key);
            Save();
        }

        /// <summary>
        /// Any value JSON can serialize is stored, where MAUI Preferences throws
        /// NotSupportedException for types outside its fixed set; each change rewrites the whole
        /// file.
        /// </summary>
        public void Set<T>(string key, T value, string sharedName = null)
        {
            values[Key(key, sharedName)] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null) =>
            values.TryGetValue(Key(key, sharedName), out var value) ? value.Deserialize<T>() : defaultValue;
    }

    sealed class HostFileSystem : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(Root, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Root, "data")).FullName;
        // Package files are shipped beside the app's assembly.
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    sealed class HostLauncher : ILauncher
    {
        static Task<bool> Print(string target)
        {
            Console.WriteLine("launcher: " + target);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Every address counts as openable, and every open only prints its target and reports
        /// success; nothing is launched.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> OpenAsync(Uri uri) => Print(uri.OriginalString);
        public Task<bool> OpenAsync(OpenFileRequest request) => Print(request.File.FullPath);
        public Task<bool> TryOpenAsync(Uri uri) => Print(uri.OriginalString);
    }

    sealed class HostMediaPicker : IMediaPicker
    {
        static Task<FileResult> Pick(string what) => Task.FromResult(PickPath(what) is string path ? new FileResult(path) : null);
        static async Task<List<FileResult>> PickMany(string what) => await Pick(what) is FileResult file ? [file] : [];

        /// <summary>
        /// Capture always counts as supported and takes a typed path like a gallery pick; the
        /// pick-many methods give at most one file.
        /// </summary>
        public bool IsCaptureSupported => true;
        public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Pick("gallery photo");
        public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) => PickMany("gallery photo");
        public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Pick("camera photo");
        public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Pick("gallery video");
        public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => PickMany("gallery video");
        public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => Pick("camera video");
    }

    sealed class HostFolderPicker : IFolderPicker
    {
        public Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(PickPath("folder") is string path
                ? new FolderPickerResult(new Folder(path, Path.GetFileName(path)), null)
                : new FolderPickerResult(null, new OperationCanceledException("No folder chosen.")));
    }

    sealed class HostGeolocation : IGeolocation
    {
        public bool IsListeningForeground { get; private set; }
        public bool IsEnabled => true;
        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged;
#pragma warning disable CS0067 // listening never fails here
        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed;
#pragma warning restore CS0067

        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(position);

        /// <summary>
        /// The request and token are ignored; the result stays null until an answer sets a
        /// position, and LocationChanged fires only from these calls while listening, never when
        /// the position moves.
        /// </summary>
        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            if (IsListeningForeground && position != null)
                LocationChanged?.Invoke(this, new GeolocationLocationChangedEventArgs(position));
            return Task.FromResult(position);
        }

        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(IsListeningForeground = true);

        public void StopListeningForeground() => IsListeningForeground = false;
    }
}

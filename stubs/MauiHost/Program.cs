// Stand-in for the MAUI platform: starts the field app through MauiProgram.CreateMauiApp() with no screen and drives it from typed commands.
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Views;
using GALDELIX;
using Microsoft.Maui.Controls.Internals;

namespace MauiHost;

static class Program
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly Loop loop = new();
    static Window window;
    static Shell Shell => (Shell)window.Page;
    static Page shown;

    static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        SynchronizationContext.SetSynchronizationContext(loop);
        Platform.Install(loop);
        var app = MauiProgram.CreateMauiApp();
        var application = app.Services.GetRequiredService<IApplication>();
        var context = new MauiContext(app.Services);
        window = (Window)application.CreateWindow(new ActivationState(context));
        // The window's handler carries the services that pages are built from.
        window.Handler = new WindowHandler(context);
        // Elements joined to the window count as shown on the platform, so their dialogs are not held back.
        window.DescendantAdded += (s, e) => { if (e.Element is VisualElement v) v.IsPlatformEnabled = true; };
        Platform.Attach(window);
        ((IWindow)window).Created();
        ((IWindow)window).Activated();
        Appear();

        var lines = new BlockingCollection<string>();
        new Thread(() => { while (Console.ReadLine() is string l) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
        while (true)
        {
            string line = null;
            // Between commands the app's own work goes on: every started handler ends before the next line is read.
            loop.Run(() => loop.Idle && (lines.TryTake(out line) || lines.IsCompleted));
            if (line == null || line.Trim() == "quit")
                return;
            Console.WriteLine("> " + line);
            loop.Execute(() => Command(line.Trim()));
        }
    }

    /// <summary>The page on screen: the top of the flyout item's stack, its content page built when first shown.</summary>
    static Page Current => Shell.CurrentItem.CurrentItem is var section && section.Stack.Count > 1
        ? section.Stack[^1]
        : ((IShellContentController)section.CurrentItem).GetOrCreateContent();

    /// <summary>Sends appearing and disappearing as the page on screen changes.</summary>
    static void Appear()
    {
        if (Current == shown)
            return;
        shown?.SendDisappearing();
        shown = Current;
        shown.SendAppearing();
    }

    static void Command(string line)
    {
        var (verb, rest) = Split(line);
        var (target, text) = Split(rest);
        switch (verb)
        {
            case "open":
                Shell.CurrentItem = Shell.Items.FirstOrDefault(i => i.Title == rest) ?? throw new ArgumentException("no flyout item " + rest);
                break;
            case "show":
                Show();
                break;
            case "answer":
                Platform.Answer(rest);
                break;
            case "set":
                switch (Find(target))
                {
                    case InputView input:
                        // Typing focuses the field; the next command moves the focus away.
                        ((IView)input).IsFocused = true;
                        input.Text = text;
                        ((IView)input).IsFocused = false;
                        break;
                    case CheckBox box:
                        box.IsChecked = bool.Parse(text);
                        break;
                    default:
                        throw new ArgumentException(target + " takes no text");
                }
                break;
            case "pick":
                var picker = (Picker)Find(target);
                picker.SelectedIndex = picker.Items.IndexOf(text) is int i && i >= 0 ? i : throw new ArgumentException($"{target} has no item {text}");
                break;
            case "click":
                Click(rest);
                break;
            default:
                throw new ArgumentException("commands: open <title>, set <name> <text>, pick <name> <item>, click <name or text>, show, answer <text>, quit");
        }
        loop.Dispatch(Appear);
    }

    static (string, string) Split(string s) => s.IndexOf(' ') is int i && i > 0 ? (s[..i], s[(i + 1)..]) : (s, "");

    /// <summary>The views on screen with the list item (1, 2, …) each stands in, or 0 outside lists.</summary>
    static IEnumerable<(Element View, int Item)> Views(Element e, int item = 0)
    {
        if (e is VisualElement { IsVisible: false })
            yield break;
        yield return (e, item);
        var children = e is ItemsView or ListView ? Items(e).Select((v, i) => (v, i + 1)) : ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().Select(c => (c, item));
        foreach (var (child, n) in children)
            foreach (var v in Views(child, n))
                yield return v;
    }

    static readonly ConditionalWeakTable<object, List<Element>> itemViews = new();

    /// <summary>A list's items, each built from its template and bound to its item.</summary>
    static List<Element> Items(Element list)
    {
        // Item views are built here rather than by a platform list, and change notifications are
        // ignored: a source whose count is unchanged keeps its earlier views and bindings, even if
        // its items were replaced.
        var (source, template) = list is ItemsView iv ? (iv.ItemsSource, iv.ItemTemplate) : (((ListView)list).ItemsSource, ((ListView)list).ItemTemplate);
        if (source == null || template == null)
            return [];
        var items = source.Cast<object>().ToList();
        if (!itemViews.TryGetValue(source, out var views) || views.Count != items.Count)
        {
            views = items.Select(item =>
            {
                var content = template.CreateContent();
                var view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                return (Element)view;
            }).ToList();
            itemViews.AddOrUpdate(source, views);
        }
        return views;
    }

    static string Name(Element e)
    {
        for (Element scope = e; scope != null; scope = scope.Parent)
            if (NameScope.GetNameScope(scope) is NameScope names)
                return ((Dictionary<object, string>)typeof(NameScope).GetField("_values", Any).GetValue(names)).GetValueOrDefault(e);
        return null;
    }

    static string Handler(object sender, Type type, string evt) =>
        (type.GetField(evt, Any)?.GetValue(sender) as Delegate)?.GetInvocationList().Last().Method.Name;

    static string Tapped(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Select(t => Handler(t, typeof(TapGestureRecognizer), "Tapped")).FirstOrDefault();

    static string Label(Button b) => string.IsNullOrEmpty(b.Text) ? Handler(b, typeof(Button), "Clicked") ?? Handler(b, typeof(Button), "Pressed") : b.Text;

    static string Describe(Element e)
    {
        var name = Name(e) is string n ? " " + n : "";
        return e switch
        {
            Label l => $"label{name}: {l.Text ?? l.FormattedText?.ToString()}",
            InputView i => $"entry{name} = {i.Text}",
            Picker p => $"picker{name} = {p.SelectedItem} [{string.Join(", ", p.Items)}]",
            Button b => $"[{Label(b)}]" + (b.IsEnabled ? "" : " (disabled)"),
            CheckBox c => $"checkbox{name} = {c.IsChecked}",
            ProgressBar p => $"progress{name} = {p.Progress:0.##}",
            Image { Source: not null } i => $"image{name}: {Picture(i.Source)}" + (i.Rotation != 0 ? $", rotation {i.Rotation}" : "")
                + (i.Scale != 1 ? $", scale {i.Scale:0.###}" : "") + (Tapped(i) is string t ? $" [{t}]" : ""),
            MediaElement m => $"media{name}: {m.CurrentState} {m.Source}",
            _ => null,
        };
    }

    static string Picture(ImageSource source) => source switch
    {
        StreamImageSource s => $"{s.Stream(CancellationToken.None).Result.Length} bytes",
        FontImageSource f => $"glyph U+{(int)f.Glyph[0]:X4}",
        _ => source.ToString(),
    };

    static void Show()
    {
        Console.WriteLine("flyout: " + string.Join(" | ", Shell.Items.Select(i => i == Shell.CurrentItem ? $"*{i.Title}*" : i.Title)));
        Console.WriteLine($"page: {Current.Title ?? Shell.CurrentItem.Title} ({Current.GetType().Name})");
        foreach (var tool in Current.ToolbarItems)
            Console.WriteLine($"[{tool.Text}]");
        foreach (var line in Lines(Current))
            Console.WriteLine(line);
    }

    /// <summary>What a view shows, a line each; a table's row (a grid of several columns) on one line, a list's item on one line.</summary>
    static IEnumerable<string> Lines(Element e)
    {
        if (e is VisualElement { IsVisible: false })
            return [];
        if (e is ItemsView or ListView)
            return Items(e).Select((v, i) => $"  {i + 1}: {Join(Lines(v))}");
        var own = Describe(e) is string d ? [d] : Enumerable.Empty<string>();
        var children = ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>();
        if (e is not Grid { ColumnDefinitions.Count: > 1 })
            return own.Concat(children.SelectMany(Lines));
        return own.Concat(children.GroupBy(c => Grid.GetRow(c)).OrderBy(row => row.Key).SelectMany(row =>
        {
            var lines = row.SelectMany(Lines).ToList();
            return lines.Any(l => l.StartsWith("  ")) || lines.Count == 0 ? lines : [Join(lines)];
        }));
    }

    static string Join(IEnumerable<string> lines) => string.Join(" | ", lines.Select(l => l.StartsWith("label: ") ? l[7..] : l));

    /// <summary>A view by its x:Name; "2:name" looks in the second list item.</summary>
    static Element Find(string target)
    {
        var (item, name) = target.Split(':') is [var n, var rest] && int.TryParse(n, out var k) ? (k, rest) : (0, target);
        return Views(Current).FirstOrDefault(v => v.Item == item && Name(v.View) == name).View ?? throw new ArgumentException("nothing named " + target);
    }

    static void Click(string target)
    {
        var (item, what) = target.Split(':', 2) is [var n, var rest] && int.TryParse(n, out var k) ? (k, rest) : (0, target);
        if (item == 0 && Current.ToolbarItems.FirstOrDefault(t => t.Text == what) is IMenuItemController tool)
        {
            tool.Activate();
            return;
        }
        var view = Views(Current).FirstOrDefault(v => (item == 0 || v.Item == item) && v.View switch
        {
            Button b => new[] { b.Text, Name(b), Handler(b, typeof(Button), "Clicked"), Handler(b, typeof(Button), "Pressed") }.Contains(what),
            View t => Tapped(t) == what,
            _ => false,
        }).View ?? throw new ArgumentException("nothing to click: " + target);
        if (view is Button button)
        {
            if (!button.IsEnabled)
                throw new InvalidOperationException(what + " is disabled");
            button.SendPressed();
            button.SendReleased();
            button.SendClicked();
        }
        else
        {
            var tap = ((View)view).GestureRecognizers.OfType<TapGestureRecognizer>().First();
            typeof(TapGestureRecognizer).GetMethod("SendTapped", Any).Invoke(tap, [view, null]);
        }
    }
}

/// <summary>
/// The platform element is a bare object and the mapper is empty, so no property change reaches any
/// platform view.
/// </summary>
sealed class WindowHandler : Microsoft.Maui.Handlers.ElementHandler<IWindow, object>
{
    public WindowHandler(IMauiContext context) : base(new PropertyMapper<IWindow, WindowHandler>()) => SetMauiContext(context);

    protected override object CreatePlatformElement() => new();
}

/// <summary>The app's main thread: runs posted work in order and counts the handlers still running.</summary>
sealed class Loop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread = Thread.CurrentThread;
    int running;

    public bool Idle => Volatile.Read(ref running) == 0 && queue.Count == 0;

    public void Run(Func<bool> done)
    {
        while (!done())
            if (queue.TryTake(out var action, 20))
                Execute(action);
    }

    /// <summary>Runs work from the app; what it throws is printed, not fatal.</summary>
    public void Execute(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
    }

    /// <summary>
    /// Unlike the base SynchronizationContext, which posts to the thread pool, this queues posted
    /// work for the loop's thread.
    /// </summary>
    public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

    /// <summary>
    /// Off the loop thread, Send queues the work and blocks until the loop runs it; the base class
    /// runs it at once on the caller's thread.
    /// </summary>
    public override void Send(SendOrPostCallback d, object state)
    {
        if (!IsDispatchRequired)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        queue.Add(() => { try { d(state); } finally { done.Set(); } });
        done.Wait();
    }

    /// <summary>
    /// The base class ignores these calls; async void methods make them, so Idle stays false until
    /// every started handler has returned.
    /// </summary>
    public override void OperationStarted() => Interlocked.Increment(ref running);
    public override void OperationCompleted() => Interlocked.Decrement(ref running);
    /// <summary>
    /// Copies share this instance, with its queue and count, where the base class returns a new
    /// context.
    /// </summary>
    public override SynchronizationContext CreateCopy() => this;

    public bool IsDispatchRequired => Thread.CurrentThread != thread;

    public bool Dispatch(Action action)
    {
        queue.Add(action);
        return true;
    }

    /// <summary>
    /// The delay runs off the loop and is not counted in Idle, so Run may take the next command
    /// before the delayed work is queued.
    /// </summary>
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => queue.Add(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);
    public IDispatcher GetForCurrentThread() => this;

    sealed class Timer(Loop loop) : IDispatcherTimer
    {
        System.Threading.Timer timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler Tick;

        /// <summary>
        /// Ticks are queued to the loop but, like delayed work, are not counted in Idle; calling
        /// Start while running keeps the first timer and its interval.
        /// </summary>
        public void Start() => timer ??= new(_ => loop.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }

        void OnTick()
        {
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

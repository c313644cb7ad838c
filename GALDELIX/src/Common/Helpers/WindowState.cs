namespace GALDELIX.Common.Helpers
{
    using Windows.Foundation;
    using Windows.UI.Xaml;

    using Core;

    public sealed class WindowState
    {
        double _width;
        double _height;
        int _scale;

        public bool IsVisible { get; set; }

        public bool MenuShowed { get; set; }

        public WindowSizeChangedEventHandler Changed { get; set; }

        public WindowSizeChangedEventHandler VisibilityChanged { get; set; }

        /// <summary>
        /// Raised only when the window itself is resized, with the system's arguments; Changed is
        /// raised then too, and also with no arguments when the menu shows or hides.
        /// </summary>
        public WindowSizeChangedEventHandler SizeChanged { get; set; }

        /// <summary>
        /// The window's area in the same units as Width and Height.
        /// </summary>
        public Rect Bounds => new Rect(0, 0, Width, Height);

        /// <summary>
        /// The window itself, whose key events a page listens to while it is shown.
        /// </summary>
        public Windows.UI.Core.CoreWindow CurrentWindow => Window.Current.CoreWindow;

        /// <summary>
        /// The menu takes 90 units of width while shown; with Width 1366 that leaves 1276.
        /// </summary>
        public double ContentWidth => Width - (StaticObjects.Window.MenuShowed ? 90 : 0);

        public double Width
        {
            get
            {
                // Converts to scaled units: 1920 at scale 140 gives about 1371.4.
                if (IsCustomScaling)
                    return _width / Scale * 100;
                return _width;
            }
            set { _width = value; }
        }

        public double Height
        {
            get
            {
                if (IsCustomScaling)
                    return _height / Scale * 100;
                return _height;
            }
            set { _height = value; }
        }

        public int Scale
        {
            get { return _scale; }
            set
            {
                // The raw value is always kept even when it is snapped.
                OriginalScale = value;

                if (IsCustomScaling)
                {
                    // Snaps to display scale steps: 120 becomes 140, 150 becomes 180, anything up
                    // to 100 becomes 100.
                    if (OriginalScale <= 100)
                        _scale = 100;
                    else if (OriginalScale <= 140)
                        _scale = 140;
                    else
                        _scale = 180;
                }
                else
                    _scale = value;

                StaticObjects.RootFrame?.UpdateScale();
            }
        }

        public int OriginalScale { get; private set; }

        /// <summary>
        /// The setting is on whenever the key exists, whatever its stored value.
        /// </summary>
        public bool IsCustomScaling => StaticObjects.AppSet.ContainsKey("Settings_IsCustomScaling");
    }
}

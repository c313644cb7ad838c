using System;
using System.Threading.Tasks;
using GALDELIX.Common.Core;
using Windows.Foundation;
using Windows.UI.ApplicationSettings;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;
using GALDELIX.Common.Helpers;

namespace GALDELIX.Common.Controls {
  public class AdvancedFlyout : AdvancedPopup {
    private readonly Grid body;
    private readonly Border border;
    private readonly TextBlock header;

    public bool FromRight;
    public TappedEventHandler BackClick;
    public Type type;

    /// <summary>
    /// The panel at the right edge: a header with the back arrow and the title over the content,
    /// sliding in from the right. A press beside it, Escape, a resize or the settings charm hides
    /// it.
    /// </summary>
    public AdvancedFlyout() {
      header = new TextBlock { FontSize = 26.667, CharacterSpacing = 10, Foreground = Brushes.VK_White, VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness( 66, 0, 20, 0 ) };
      var back = new TextBlock { Text = "\uE112", FontFamily = StaticObjects.SegoeUISymbol, FontSize = 20, Foreground = Brushes.VK_White, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness( 26, 0, 0, 0 ), IsTapEnabled = true };
      back.Tapped += BackButtonTapped;
      CursorEffect.Set( back );

      border = new Border { Margin = new Thickness( 0, 80, 0, 0 ) };
      body = new Grid { Height = StaticObjects.Window.Height, Background = Brushes.VK_White, HorizontalAlignment = HorizontalAlignment.Left };
      body.Transitions = new TransitionCollection { new RepositionThemeTransition() };
      body.Children.Add( new Grid { Height = 80, VerticalAlignment = VerticalAlignment.Top, Background = Brushes.VK_58_72_89, Children = { back, header } } );
      body.Children.Add( border );

      // A press on the popup's own background, beside the panel, hides it.
      type = GetType();
      Child = body;
      Width = 346;

      // Attached each time it opens, as Closed detaches them, so a flyout shown again still hides.
      Opened += ( o, e ) => {
        PointerPressed += BackgroundPointerPressed;
        StaticObjects.Window.Changed += Changed;
        Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated += DispatcherOnAcceleratorKeyActivated;
        SettingsPane.GetForCurrentView().CommandsRequested += RightBarOpened;
      };
      Closed += ( o, e ) => {
        PointerPressed -= BackgroundPointerPressed;
        StaticObjects.Window.Changed -= Changed;
        Window.Current.CoreWindow.Dispatcher.AcceleratorKeyActivated -= DispatcherOnAcceleratorKeyActivated;
        SettingsPane.GetForCurrentView().CommandsRequested -= RightBarOpened;
      };
    }

    private void RightBarOpened( SettingsPane sender, SettingsPaneCommandsRequestedEventArgs e ) {
      Hide();
    }

    private void DispatcherOnAcceleratorKeyActivated( CoreDispatcher sender, AcceleratorKeyEventArgs e ) {
      if ( e.EventType == CoreAcceleratorKeyEventType.KeyDown &&
           e.VirtualKey == Windows.System.VirtualKey.Escape ) {

        e.Handled = true;
        Hide();
      }
    }

    private void Changed( object sender, WindowSizeChangedEventArgs e ) {
      Hide();
    }

    public string Title {
      set {
        header.Text = value;
      }
    }

    /// <summary>
    /// The width is derived from the left margin: in a 480-wide window, a width of 300 sets a
    /// margin of 180.
    /// </summary>
    public double Width {
      get {
        return StaticObjects.Window.Width - Margin.Left;
      }

      set {
        Margin = new Thickness( StaticObjects.Window.Width - value, 0, 0, 0 );
        body.Width = value;
      }
    }

    public UIElement Content {
      get {
        return border.Child;
      }

      set {
        border.Child = value;
      }
    }

    /// <summary>
    /// Content held by the body itself, in the place of the bordered Content under the header.
    /// </summary>
    public FrameworkElement UIContent {
      get {
        return body.Children[1] as FrameworkElement;
      }

      set {
        value.Margin = border.Margin;
        body.Children[1] = value;
      }
    }

    /// <summary>
    /// The panel spans the whole window; off, it takes the width it is built with.
    /// </summary>
    public bool IsFullWindow {
      get {
        return Width >= StaticObjects.Window.Width;
      }

      set {
        Width = value ? StaticObjects.Window.Width : 346;
      }
    }

    /// <summary>
    /// Slides the body off screen and closes the popup only after the delay, so the slide can
    /// finish first.
    /// </summary>
    public async void Hide() {
      body.Margin = new Thickness( StaticObjects.Window.Width, 0, 0, 0 );

      await Task.Delay( 367 );
      IsOpen = false;
    }

    public void Show() {
      body.Margin = new Thickness( StaticObjects.Window.Width - Width, 0, 0, 0 );
      IsOpen = true;
      // The popup's background takes the presses beside the panel, which hide it.
      Background = Brushes.VK_Transparent;
    }

    private async void BackButtonTapped( object o, TappedRoutedEventArgs e ) {
      Hide();

      if ( BackClick != null )
        BackClick( o, e );

      // Brief pause so the hide can start before the settings pane is reopened.
      await Task.Delay( 100 );

      if ( FromRight ) {
        SettingsPane.Show();
      }
    }

    private void BackgroundPointerPressed( object o, PointerRoutedEventArgs e ) {
      // Closes only when the press lands directly on an element of the configured type, so presses
      // inside the content leave it open.
      if ( ( ( RoutedEventArgs ) e ).OriginalSource.GetType() == type ) {
        Hide();
      }
    }
  }
}

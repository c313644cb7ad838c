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

namespace GALDELIX.Common.Controls {
  public class AdvancedFlyout : AdvancedPopup {
    private readonly Grid body;
    private readonly Border border;
    private readonly TextBlock header;

    public bool FromRight;
    public TappedEventHandler BackClick;
    public Type type;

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

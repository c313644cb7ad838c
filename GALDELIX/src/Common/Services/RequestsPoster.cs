using System;
using System.Threading.Tasks;
using GALDELIX.Common.Core;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace GALDELIX.Common.Services
{
    /// <summary>
    /// Runs the requests a screen hands it: while one runs its label stands in a strip at the top
    /// of the window, a blocking one keeps the window's input off, and a failure goes to the
    /// caller's handler or to DefaultErrorHandler.
    /// </summary>
    public sealed class RequestsPoster
    {
        /// <summary>
        /// One request: its reply once it has come, or the error it ended with.
        /// </summary>
        public sealed class Poster
        {
            public string Label { get; internal set; }
            public object Response { get; internal set; }
            public Exception Error { get; internal set; }
        }

        private int running;
        private Border strip;

        public async Task<Poster> Add<T>(Task<T> work, string label = null, Action<Exception> onError = null, bool wait = false)
        {
            var poster = new Poster { Label = label };
            Show(label);
            if (wait)
                Functions.ChangeEnabling(false);
            try
            {
                poster.Response = await work;
            }
            catch (Exception ex)
            {
                poster.Error = ex;
                (onError ?? DefaultErrorHandler)(ex);
            }
            finally
            {
                if (wait)
                    Functions.ChangeEnabling(true);
                Hide();
            }
            return poster;
        }

        public async Task<Poster> Add(Task work, string label = null, Action<Exception> onError = null, bool wait = false)
        {
            return await Add(Wrap(work), label, onError, wait);
        }

        /// <summary>
        /// Files the error with the crash reports and tells the user the server could not be
        /// reached.
        /// </summary>
        public async void DefaultErrorHandler(Exception ex)
        {
            Helpers.ErrorHandler.Error(ex);
            await Functions.GetSimpleMessage(Localizations.ServerConnectionError).ShowAsync();
        }

        private static async Task<object> Wrap(Task work)
        {
            await work;
            return null;
        }

        private void Show(string label)
        {
            running++;
            if (label == null)
                return;
            if (strip == null)
            {
                strip = new Border { Height = 30, VerticalAlignment = VerticalAlignment.Top, Background = Brushes.VK_58_72_89, IsHitTestVisible = false, Child = new TextBlock { FontSize = 12, FontWeight = FontWeights.SemiBold, Foreground = Brushes.VK_White, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(20, 0, 20, 0) } };
                Grid.SetColumnSpan(strip, int.MaxValue);
            }
            ((TextBlock)strip.Child).Text = label;
            // The strip goes under the focus sink, which stays the top child while no popup is open.
            if (strip.Parent == null)
                StaticObjects.root.Children.Insert(Math.Max(0, StaticObjects.root.Children.IndexOf(Controls.AntiPane.Current)), strip);
        }

        private void Hide()
        {
            running--;
            if (running == 0 && strip != null && strip.Parent is Panel parent)
                parent.Children.Remove(strip);
        }
    }
}

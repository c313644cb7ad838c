using System;
using GALDELIX.Common.Core;

namespace GALDELIX.Interface.Messages
{
    /// <summary>
    /// Opens a page in the app's frame as it is made: new Navigation(page type, parameter).
    /// </summary>
    public sealed class Navigation
    {
        public Navigation(Type page, object parameter)
        {
            StaticObjects.RootFrame.Navigate(page, parameter);
        }
    }
}

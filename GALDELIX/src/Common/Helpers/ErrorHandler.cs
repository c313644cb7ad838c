using System;
using HockeyApp;

namespace GALDELIX.Common.Helpers
{
    /// <summary>
    /// Files an exception that the code caught with the crash-report client.
    /// </summary>
    public static class ErrorHandler
    {
        public static void Error(Exception ex)
        {
            HockeyClient.Current.TrackException(ex);
        }
    }
}

// Stand-in for the HockeyApp crash-report SDK (HockeyClient), which no registry here serves: it keeps the reports in memory and sends them nowhere.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace HockeyApp
{
    /// <summary>
    /// The crash-report client the app configures at start: Configure names the app, TrackException
    /// files a caught exception, SendCrashesAsync hands the filed reports on.
    /// </summary>
    public sealed class HockeyClient
    {
        public static HockeyClient Current { get; } = new HockeyClient();

        private readonly List<Exception> reports = new List<Exception>();

        public string AppIdentifier { get; private set; }

        public void Configure(string appIdentifier)
        {
            AppIdentifier = appIdentifier;
        }

        public void TrackException(Exception ex)
        {
            lock (reports)
                reports.Add(ex);
        }

        /// <summary>
        /// True when there were reports to send; with no service behind the stand-in they are
        /// dropped once handed over.
        /// </summary>
        public Task<bool> SendCrashesAsync(bool sendAutomatically)
        {
            lock (reports)
            {
                var any = AppIdentifier != null && reports.Count > 0;
                if (any) reports.Clear();
                return Task.FromResult(any);
            }
        }
    }
}

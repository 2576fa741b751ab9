/*
 * Debounces save requests for the portals and for the app settings, each on its own background
 * thread that blocks on a one-slot queue. A caller adds a token. The worker then waits until 500
 * ms pass with no new token. It copies the live state on the UI dispatcher and writes that copy
 * from the worker thread. Dispose ends both loops.
 */
using Portals.ViewModels;
using Portals.Model;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using System.Threading;
using System;

namespace Portals.Services.ProvidedServices
{
    /// <summary>
    /// Singleton serivice that provides a debounced way to save the portal state
    /// </summary>
    internal sealed class PortalSaveService : System.IDisposable
    {
        /// <summary>
        /// Lazy builds the instance once, even under concurrent access, so both worker threads
        /// start on the first read of Instance.
        /// </summary>
        private static readonly System.Lazy<PortalSaveService> lazy =
        new System.Lazy<PortalSaveService>(() => new PortalSaveService());
        public static PortalSaveService Instance { get { return lazy.Value; } }
        
        /// <summary>
        /// With capacity 1, TryAdd returns false while a token is already waiting, so a burst of
        /// requests collapses into one pending save. The byte value itself is never read.
        /// </summary>
        private readonly BlockingCollection<byte> _portalSaveRequests = new BlockingCollection<byte>(1);
        private readonly TimeSpan _debounce = TimeSpan.FromMilliseconds(500);

        private readonly BlockingCollection<byte> _appSettingsSaveRequests = new BlockingCollection<byte>(1);
        private readonly Thread _portalSaveThread;
        private readonly Thread _appSettingsSaveThread;

        private PortalSaveService()
        {
            _portalSaveThread = new Thread(SaveLoop) { IsBackground = true, Name = "Portal-Save" };
            _portalSaveThread.Start();

            _appSettingsSaveThread = new Thread(AppSettingsSaveLoop) { IsBackground = true, Name = "AppSettings-Save" };
            _appSettingsSaveThread.Start();
        }

        /// <summary>
        /// Adds a new request for a save to take place
        /// </summary>
        public void SchedulePortalsSave() 
            => _portalSaveRequests.TryAdd(0);

        public void ScheduleAppSettingsSave() => _appSettingsSaveRequests.TryAdd(0);

        private void SaveLoop()
        {
            foreach (var request in _portalSaveRequests.GetConsumingEnumerable())
            {
                // Each successful take restarts the 500 ms wait. For example, requests at 0, 300
                // and 700 ms produce one save at about 1200 ms.
                while (_portalSaveRequests.TryTake(out _, _debounce)) { }

                // snapshot (a copy) on UI thread
                var snapshot = Application.Current.Dispatcher.Invoke(
                    () => SerializerService.Instance.DeepCopy(PortalService.Instance.Portals.Select(p => p.ThisPortal).ToList()));

                // save off UI thread
                SerializerService.Instance.SavePortals(snapshot);
            }
        }

        private void AppSettingsSaveLoop()
        {
            foreach (var request in _appSettingsSaveRequests.GetConsumingEnumerable())
            {
                while (_appSettingsSaveRequests.TryTake(out _, _debounce)) { }

                // snapshot (a copy) on UI thread
                var snapshot = Application.Current.Dispatcher.Invoke(() => SerializerService.Instance.DeepCopy(SettingsService.Instance.AppSettings));

                // save off UI thread
                SerializerService.Instance.SaveAppSettings(snapshot);
            }
        }

        public void Dispose()
        {
            // CompleteAdding lets GetConsumingEnumerable finish once the queue is empty, so the
            // loop exits. Join waits at most two seconds for that.
            _portalSaveRequests.CompleteAdding();
            _portalSaveThread.Join(TimeSpan.FromSeconds(2));
            _portalSaveRequests.Dispose();

            _appSettingsSaveRequests.CompleteAdding();
            _appSettingsSaveThread.Join(TimeSpan.FromSeconds(2));
            _appSettingsSaveRequests.Dispose();
        }
    }
}

using Portals.Model;
using Portals.Static;
using Portals.Utils;
using Portals.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Portals.Services.ProvidedServices
{
    /// <summary>
    /// Holds the saved layouts (filled at start by AppManagerService.InitializeApp) and applies
    /// them.
    /// </summary>
    public sealed class LayoutService
    {
        private static readonly Lazy<LayoutService> lazy = new Lazy<LayoutService>(() => new LayoutService());

        public static LayoutService Instance { get { return lazy.Value; } }

        public ObservableRangeCollection<Layout> Layouts { get; } = new ObservableRangeCollection<Layout>();

        private LayoutService()
        {
        }

        /// <summary>
        /// The layout with that Id, or null.
        /// </summary>
        public Layout FindById(string id)
        {
            return Layouts.FirstOrDefault(layout => layout.Id == id);
        }

        /// <summary>
        /// Replaces every open portal with the layout's portals. Runs on the UI thread whatever
        /// thread calls it (a second launch's "-a 2" arrives on a background thread).
        /// </summary>
        public void ApplyLayout(Layout layout, bool prompt)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (prompt)
                {
                    bool confirmed = false;
                    // ShowYesNo returns only after the dialog closes, so confirmed holds the answer.
                    MessageBoxService.Instance.ShowYesNo(Properties.Resources.Apply_Layout, Properties.Resources.CurrentLayoutLostIfNotSaved, () => { confirmed = true; }, null);
                    if (!confirmed)
                    {
                        return;
                    }
                }

                Log.Info($"Applying layout: {layout.Name}");
                // Closing changes Portals, so the loop walks a copy.
                foreach (var pwvm in new List<PortalWindowViewModel>(PortalService.Instance.Portals))
                {
                    pwvm.ClosePortal(false, true);
                }

                // The open portals get copies, so moving them later does not change the saved layout.
                foreach (var portal in SerializerService.Instance.DeepCopy(layout.Portals))
                {
                    PortalService.Instance.CreatePortalWindow(portal, false);
                }
                SerializerService.Instance.SavePortals(PortalService.Instance.Portals.Select(pwvm => pwvm.ThisPortal).ToList());
            });
        }
    }
}

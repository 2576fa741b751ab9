/*
 * Holds the live set of portal view models in one shared instance and persists it.
 * CreatePortalWindow checks the licence limit, pairs a new view model with its window, adds it to
 * Portals, and then may show it and save. CloseAllPortals asks for confirmation, closes every
 * portal and saves what remains. Hide and show set IsHidden on every view model and record the
 * state in HotKeyHideActive. Saving sends Portals projected to their ThisPortal models to
 * SerializerService.
 */
using Portals.Model;
using Portals.ViewModels;
using Portals.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Portals.Services.ProvidedServices
{
    public sealed class PortalService
    {

        private static readonly Lazy<PortalService> lazy = new Lazy<PortalService>(() => new PortalService());

        public static PortalService Instance { get { return lazy.Value; } }

        public Settings Clipboard { get; set; } = null;

        public ObservableCollection<PortalWindowViewModel> Portals { get; set; } = new ObservableCollection<PortalWindowViewModel>();

        public bool HotKeyHideActive { get; set; } = false;
        public bool PeekActive { get; set; } = false;
        private PortalService()
        {

        }

        public void CreatePortalWindow(Portal portal, bool saveAfter = true, bool showAtStartup = true)
        {
            // A non-null response is the reason creation is refused; it is shown as an error and
            // nothing is created or saved.
            string response = CanPortalBeCreatedResponse();
            if(response != null)
            {
                MessageBoxService.Instance.ShowError(Properties.Resources.CantCreatePortal, response);
                return;
            }
            var pwvm = new PortalWindowViewModel(portal);
            var pw = new PortalWindow(pwvm);
            // The window is built from the view model, and then the view model is given the
            // window, so both hold a reference to each other before the portal is listed.
            pwvm.Initialize(pw);
            Portals.Add(pwvm);
            if (showAtStartup)
            {
                pw.Show();
            }
            if(saveAfter)
            {
                SerializerService.Instance.SavePortals(Portals.Select(vm => vm.ThisPortal).ToList());
            }
        }

        public void CloseAllPortals()
        {
            bool confirmed = false;
            // ShowYesNo blocks until the dialog closes, so confirmed already holds the user's
            // answer when it is logged and tested.
            MessageBoxService.Instance.ShowYesNo(Properties.Resources.AreYouSure, Properties.Resources.CloseAllPortalsMessage, () => { confirmed = true; }, () => { confirmed = false; });
            Static.Log.Debug("Confirm Close All: " + confirmed.ToString());
            if (confirmed)
            {
                // Iterates over a copy because closing a portal may remove it from Portals, and
                // changing a collection while looping over it with foreach throws.
                foreach(var portal in new List<PortalWindowViewModel>(Portals))
                {
                    portal.ClosePortal(false, true);
                }
                SerializerService.Instance.SavePortals(Portals.Select(pwvm => pwvm.ThisPortal).ToList());
            }
        }

        public void HideAllPortals()
        {
            foreach(var p in Portals)
            {
                p.IsHidden = true;
            }
            HotKeyHideActive = true;
        }

        public void ShowAllPortals()
        {
            foreach (var p in Portals)
            {
                p.IsHidden = false;
            }
            HotKeyHideActive = false;
        }

        public bool AllPortalsLoaded()
        {
            foreach(var pvm in Portals)
            {
                if(!pvm.Loaded)
                {
                    return false;
                }
            }
            return true;
        }

        public string CanPortalBeCreatedResponse()
        {
            // Refuses only when all three conditions hold: no licence, more than one portal
            // already open, and app loading finished. For example, an unlicensed user with 2
            // portals after load gets the message, while during startup restore any count passes.
            if (!SettingsService.Instance.License.IsLicensed && Portals.Count > 1 && AppManagerService.Instance.AppLoaded)
            {
                return "You cannot create any more portals unless you have a license.";
            }

            return null;
        }
    }
}

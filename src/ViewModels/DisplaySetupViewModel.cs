/*
 * Wraps one DisplaySetup for binding, writing edits straight through to the model object. Setting
 * the linked layout id raises change notices for the id and for the two values computed from it.
 * IsActive compares the wrapped setup with the display service's current setup.
 * LayoutSetupMatchesThisSetup compares it with the setup stored on the linked layout, which is
 * looked up by id on each read.
 */
namespace Portals.ViewModels
{
    using Portals.Model;
    using Portals.Services.ProvidedServices;
    using Portals.Static;
    using Portals.Utils;

    public class DisplaySetupViewModel : Bindable
    {
        public DisplaySetupViewModel(DisplaySetup thisDisplaySetup)
        {
            ThisDisplaySetup = thisDisplaySetup;
        }
        public DisplaySetup ThisDisplaySetup { get; set; }

        public string AssociatedLayoutGuid
        {
            get { return ThisDisplaySetup.AssociatedLayoutGuid; }
            set
            {
                ThisDisplaySetup.AssociatedLayoutGuid = value;
                NotifyPropertyChanged(nameof(AssociatedLayoutGuid));
                // Raised here because the computed values have no setter of their own, so without
                // these notices bindings would keep stale results.
                NotifyPropertyChanged(nameof(AssociatedLayout));
                NotifyPropertyChanged(nameof(LayoutSetupMatchesThisSetup));
            }
        }

        /// <summary>
        /// Looked up anew on every read, so there is no cached layout to go stale.
        /// </summary>
        private Layout AssociatedLayout => LayoutService.Instance.FindById(ThisDisplaySetup.AssociatedLayoutGuid);

        public bool IsActive
        {
            get
            {
                if (DisplayService.Instance.CurrentDisplaySetup.Equals(ThisDisplaySetup))
                {
                    return true;
                }
                return false;
            }
        }

        public bool LayoutSetupMatchesThisSetup
        {
            get
            {
                // A missing or unknown linked layout counts as a match.
                if(AssociatedLayout == null)
                {
                    return true;
                }

                Log.Debug(string.Format("Comparing\n\n{0}\n\n against \n\n{1}", ThisDisplaySetup, AssociatedLayout.DisplaySetupCreateWith));
                bool result = ThisDisplaySetup.Equals(AssociatedLayout.DisplaySetupCreateWith);
                Log.Debug(string.Format("Result was: {0}", result));
                return result;
            }
        }

        public bool AutoApplyLayout
        {
            get { return ThisDisplaySetup.AutoApplyLayout; }
            set
            {
                ThisDisplaySetup.AutoApplyLayout = value;
                NotifyPropertyChanged(nameof(AutoApplyLayout));
            }
        }
    }
}

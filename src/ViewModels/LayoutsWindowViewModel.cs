/*
 * Backs the window that manages saved layouts, kept in the shared LayoutService collection.
 * Building the model replaces that collection with the layouts loaded from storage. Saving or
 * updating takes a deep copy of the portals currently open, so later moves of the live portals
 * don't alter the stored layout, and a new layout also records the screens present at save time.
 * Each add, delete, update and close writes the whole list back through SerializerService.
 */
namespace Portals.ViewModels
{
    using Portals.Model;
    using Portals.Properties;
    using Portals.Services.ProvidedServices;
    using Portals.Utils;
    using Prism.Commands;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    public class LayoutsWindowViewModel : Bindable
    {
        private Layout _selectedLayout = null;
        private DelegateCommand _saveLayoutCommand;
        private DelegateCommand<Layout> _applyLayoutCommand;
        private DelegateCommand<Layout> _deleteLayoutCommand;
        private DelegateCommand<Window> _closeCommand;
        private DelegateCommand _dialogCloseCommand;
        private DelegateCommand _dialogOpenCommand;
        private DelegateCommand<Layout> _updateLayoutCommand;
        private string _saveFieldText = string.Empty;
        private bool _dialogOpen = false;
        public LayoutsWindowViewModel()
        {
            // Runs on construction, so opening the window discards in-memory changes to the shared
            // list that were never written out.
            RetrieveLayouts();
        }
        public ObservableCollection<Layout> Layouts => LayoutService.Instance.Layouts;

        public ObservableCollection<SettingsProfile> SettingsProfiles => SettingsService.Instance.SettingsProfiles;

        public string SaveFieldText
        {
            get => _saveFieldText;
            set => SetProperty(ref _saveFieldText, value);
        }

        public bool DialogOpen
        {
            get => _dialogOpen;
            set => SetProperty(ref _dialogOpen, value);
        }

        public Layout SelectedLayout
        {
            get => _selectedLayout;
            set => SetProperty(ref _selectedLayout, value);
        }

        public DelegateCommand SaveLayoutCommand => _saveLayoutCommand ?? (_saveLayoutCommand = new DelegateCommand(ExecuteSaveLayoutCommand));

        private void ExecuteSaveLayoutCommand()
        {
            if (string.IsNullOrWhiteSpace(SaveFieldText))
            {
                MessageBoxService.Instance.ShowError(Resources.Error, Resources.NameRequiredMessage);
                return;
            }

            // Names are trimmed on both sides before comparing, so "Work " clashes with "Work",
            // while the comparison still tells upper and lower case apart.
            if(LayoutService.Instance.Layouts.Select(layout => layout.Name.Trim()).Contains(SaveFieldText.Trim()))
            {
                MessageBoxService.Instance.ShowError(Resources.Error, Resources.NameAlreadyExists);
                return;
            }

            // The deep copy detaches the stored portals from the live ones, and Display.AllScreens
            // captures the screens as they are at save time.
            LayoutService.Instance.Layouts.Add(new Layout(SaveFieldText, SerializerService.Instance.DeepCopy(PortalService.Instance.Portals.Select(pwvm => pwvm.ThisPortal).ToList()), new DisplaySetup("_savedLayoutDisplaySetup", Display.AllScreens())));
            SaveFieldText = string.Empty;
            SerializerService.Instance.SaveLayouts(LayoutService.Instance.Layouts.ToList());
        }

        public DelegateCommand<Layout> ApplyLayoutCommand => _applyLayoutCommand ?? (_applyLayoutCommand = new DelegateCommand<Layout>(ExecuteApplyLayoutCommand));

        private void ExecuteApplyLayoutCommand(Layout layout)
        {
            LayoutService.Instance.ApplyLayout(layout, true);
        }

        public DelegateCommand<Layout> DeleteLayoutCommand => _deleteLayoutCommand ?? (_deleteLayoutCommand = new DelegateCommand<Layout>(ExecuteDeleteLayoutCommand));

        private void ExecuteDeleteLayoutCommand(Layout layout)
        {
            // The removal and the save run inside the callback handed to ShowYesNo.
            MessageBoxService.Instance.ShowYesNo(Resources.AreYouSure, Resources.DeleteLayoutMessage, () =>
            {
                LayoutService.Instance.Layouts.Remove(layout);
                SerializerService.Instance.SaveLayouts(LayoutService.Instance.Layouts.ToList());
            });
        }
        public DelegateCommand<Window> CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand<Window>(ExecuteCloseCommand));

        private void ExecuteCloseCommand(Window w)
        {
            // Saves before closing so changes made to layouts through bindings are written out.
            SerializerService.Instance.SaveLayouts(LayoutService.Instance.Layouts.ToList());
            w.Close();
        }

        private void RetrieveLayouts()
        {
            // load
            var loadedLayouts = SerializerService.Instance.RetrieveLayouts();
            // clear current layouts and overwrite with loaded
            LayoutService.Instance.Layouts.Clear();
            LayoutService.Instance.Layouts.AddRange(loadedLayouts);
        }

        public DelegateCommand DialogCloseCommand => _dialogCloseCommand ?? (_dialogCloseCommand = new DelegateCommand(ExecuteDialogCloseCommand));

        private void ExecuteDialogCloseCommand()
        {
            DialogOpen = false;
        }

        public DelegateCommand DialogOpenCommand => _dialogOpenCommand ?? (_dialogOpenCommand = new DelegateCommand(ExecuteDialogOpenCommand));

        private void ExecuteDialogOpenCommand()
        {
            DialogOpen = true;
        }

        public DelegateCommand<Layout> UpdateLayoutCommand => _updateLayoutCommand ?? (_updateLayoutCommand = new DelegateCommand<Layout>(ExecuteUpdateLayoutCommand));

        private void ExecuteUpdateLayoutCommand(Layout layout)
        {
            MessageBoxService.Instance.ShowYesNo(Resources.UpdateLayout, Resources.AreYouSure + "\n\n" + Resources.ThisCannotBeUndone, () =>
            {
                // Replaces only the portals; the display setup recorded when the layout was first
                // saved is kept.
                layout.Portals = SerializerService.Instance.DeepCopy(PortalService.Instance.Portals.Select(pwvm => pwvm.ThisPortal).ToList());
                // Raised by hand because the layout changed in place and neither property now
                // refers to a different object.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(SelectedLayout)));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Layouts)));
                SerializerService.Instance.SaveLayouts(LayoutService.Instance.Layouts.ToList());
                MessageBoxService.Instance.ShowMessage(Resources.Success, Resources.LayoutUpdatedSuccessfully);
            });
        }
    }
}

/*
 * Backs the window that lists saved display setups. It saves the current display arrangement under
 * a typed name, deletes or overwrites saved setups after a yes/no prompt, and shows a details
 * dialog. The list is the collection held by DisplayService, so adding or removing here changes
 * the shared list, and each change is followed by writing all wrapped setups through
 * SerializerService. The details dialog shows either the selected setup or a view of the current
 * screens, chosen by _showCurrent, which the open and close commands set and reset.
 */
namespace Portals.ViewModels
{
    using Portals.Model;
    using Portals.Properties;
    using Portals.Services.ProvidedServices;
    using Portals.Utils;
    using Prism.Commands;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    public class DisplaySetupsWindowViewModel : Bindable
    {
        private DisplaySetupViewModel _selectedDisplaySetup = null;
        private DisplaySetupViewModel _currentDisplaySetup = null;
        private DelegateCommand _saveDisplaySetupCommand;
        private DelegateCommand<DisplaySetupViewModel> _deleteDisplaySetupCommand;
        private DelegateCommand<Window> _closeCommand;
        private DelegateCommand _refreshCommand;
        private DelegateCommand _dialogCloseCommand;
        private DelegateCommand _dialogOpenCommand;
        private DelegateCommand _viewCurrentDisplayDetailsCommand;
        private DelegateCommand<DisplaySetupViewModel> _updateDisplaySetupCommand;
        /// <summary>
        /// Picks what DisplaySetupDetails returns; true only between viewing the current screens
        /// and closing the dialog.
        /// </summary>
        private bool _showCurrent = false;
        private string _saveFieldText = string.Empty;
        private bool _dialogOpen = false;
        public DisplaySetupsWindowViewModel()
        {
            // Fills the shared collection when the window model is built.
            DisplayService.Instance.RetrieveDisplaySetups();
        }
        public ObservableCollection<DisplaySetupViewModel> DisplaySetups => DisplayService.Instance.DisplaySetups;

        public ObservableCollection<Layout> Layouts => LayoutService.Instance.Layouts;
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

        public DisplaySetupViewModel SelectedDisplaySetup
        {
            get => _selectedDisplaySetup;
            set => SetProperty(ref _selectedDisplaySetup, value);
        }

        /// <summary>
        /// Has no backing field, so whoever changes _showCurrent or either source must raise this
        /// notice by hand.
        /// </summary>
        public DisplaySetupViewModel DisplaySetupDetails
        {
            get => _showCurrent ? CurrentDisplaySetup : SelectedDisplaySetup;
        }

        public DisplaySetupViewModel CurrentDisplaySetup
        {
            get => _currentDisplaySetup;
            set => SetProperty(ref _currentDisplaySetup, value);
        }
        /// <summary>
        /// Each command is created on first read and the same instance is returned afterwards.
        /// </summary>
        public DelegateCommand SaveDisplaySetupCommand => _saveDisplaySetupCommand ?? (_saveDisplaySetupCommand = new DelegateCommand(ExecuteSaveDisplaySetupCommand));

        private void ExecuteSaveDisplaySetupCommand()
        {
            if (string.IsNullOrWhiteSpace(SaveFieldText))
            {
                MessageBoxService.Instance.ShowError(Resources.Error, Resources.NameRequiredMessage);
                return;
            }
            // Refuses the save when any saved setup already equals the current arrangement and
            // reports that setup's name; a repeated name alone is not checked.
            DisplaySetupViewModel existingSetup = DisplaySetups.FirstOrDefault(vm => vm.ThisDisplaySetup.Equals(DisplayService.Instance.CurrentDisplaySetup));
            if (existingSetup != null)
            {
                MessageBoxService.Instance.ShowError(Resources.Error, Resources.DisplaySetupExistsAndSame + ": " + existingSetup.ThisDisplaySetup.Name);
                return;
            }
            DisplaySetup ds = new DisplaySetup(SaveFieldText, DisplayService.Instance.CurrentDisplaySetup.Displays);
            DisplayService.Instance.DisplaySetups.Add(new DisplaySetupViewModel(ds));
            SaveFieldText = string.Empty;
            // Writes the whole list, then asks the service to retrieve the setups again.
            SerializerService.Instance.SaveDisplaySetups(DisplayService.Instance.DisplaySetups.Select(vm => vm.ThisDisplaySetup).ToList());
            DisplayService.Instance.RetrieveDisplaySetups();
        }
        public DelegateCommand<DisplaySetupViewModel> DeleteDisplaySetupCommand => _deleteDisplaySetupCommand ?? (_deleteDisplaySetupCommand = new DelegateCommand<DisplaySetupViewModel>(ExecuteDeleteDisplaySetupCommand));

        private void ExecuteDeleteDisplaySetupCommand(DisplaySetupViewModel displaySetup)
        {
            // The removal and the save run inside the callback handed to ShowYesNo.
            MessageBoxService.Instance.ShowYesNo(Resources.AreYouSure, Resources.DeleteDisplaySetupMessage, () =>
            {
                DisplayService.Instance.DisplaySetups.Remove(displaySetup);
                // persist across sessions
                SerializerService.Instance.SaveDisplaySetups(DisplayService.Instance.DisplaySetups.Select(vm => vm.ThisDisplaySetup).ToList());
            });
        }
        public DelegateCommand<Window> CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand<Window>(ExecuteCloseCommand));

        private void ExecuteCloseCommand(Window w)
        {
            // persist across sessions
            SerializerService.Instance.SaveDisplaySetups(DisplayService.Instance.DisplaySetups.Select(vm => vm.ThisDisplaySetup).ToList());
            // Saves before closing so edits made only on the models through bindings, such as
            // AutoApplyLayout, are written out.
            w.Close();
        }

        public DelegateCommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new DelegateCommand(ExecuteRefreshCommand));

        private void ExecuteRefreshCommand()
        {
            DisplayService.Instance.RetrieveDisplaySetups();
        }

        public DelegateCommand DialogCloseCommand => _dialogCloseCommand ?? (_dialogCloseCommand = new DelegateCommand(ExecuteDialogCloseCommand));

        private void ExecuteDialogCloseCommand()
        {
            DialogOpen = false;
            // Resets the flag so the next plain open shows the selected setup again.
            _showCurrent = false;
            NotifyPropertyChanged(nameof(DisplaySetupDetails));
        }

        public DelegateCommand DialogOpenCommand => _dialogOpenCommand ?? (_dialogOpenCommand = new DelegateCommand(ExecuteDialogOpenCommand));

        private void ExecuteDialogOpenCommand()
        {
            // Notifies before opening so the dialog binds to the current selection rather than an
            // earlier one.
            NotifyPropertyChanged(nameof(DisplaySetupDetails));
            DialogOpen = true;
        }

        public DelegateCommand ViewCurrentDisplayDetailsCommand => _viewCurrentDisplayDetailsCommand ?? (_viewCurrentDisplayDetailsCommand = new DelegateCommand(ExecuteViewCurrentDisplayDetailsCommand));

        private void ExecuteViewCurrentDisplayDetailsCommand()
        {
            // Builds a one-off view model from the live screens; it is neither added to
            // DisplaySetups nor saved.
            DisplaySetup ds = DisplayService.Instance.GetCurrentSetupAsDisplaySetup();            
            ds.Name = "Current Display Setup";
            CurrentDisplaySetup = new DisplaySetupViewModel(ds);
            _showCurrent = true;
            NotifyPropertyChanged(nameof(DisplaySetupDetails));
            DialogOpen = true;
        }

        public DelegateCommand<DisplaySetupViewModel> UpdateDisplaySetupCommand => _updateDisplaySetupCommand ?? (_updateDisplaySetupCommand = new DelegateCommand<DisplaySetupViewModel>(ExecuteUpdateDisplaySetupCommand));

        private void ExecuteUpdateDisplaySetupCommand(DisplaySetupViewModel setup)
        {
            MessageBoxService.Instance.ShowYesNo(Resources.UpdateDisplaySetup, Resources.AreYouSure + "\n\n" + Resources.ThisCannotBeUndone, () =>
            {
                // Overwrites only the stored displays with the screens present now; the name,
                // linked layout id and auto-apply flag are left as they were.
                setup.ThisDisplaySetup.Displays = Display.AllScreens();
                // These notices are raised by hand because the setup changed in place, and on the
                // item because IsActive and the layout match both depend on the setup that just
                // changed.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(SelectedDisplaySetup)));                
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(DisplaySetups)));
                setup.NotifyPropertyChanged(nameof(DisplaySetupViewModel.IsActive), nameof(DisplaySetupViewModel.LayoutSetupMatchesThisSetup));
                // persist across sessions
                SerializerService.Instance.SaveDisplaySetups(DisplayService.Instance.DisplaySetups.Select(vm => vm.ThisDisplaySetup).ToList());
                MessageBoxService.Instance.ShowMessage(Resources.Success, Resources.DisplaySetupUpdatedSuccessfully);
            });
        }
    }
}

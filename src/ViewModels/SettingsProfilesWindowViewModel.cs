/*
 * Backs a window that shows the settings profiles held by SettingsService. The user can save the
 * current portal settings as a new named profile, apply, overwrite or delete a profile, and close
 * the window. After each change to the list or to a profile's settings, the whole profile list is
 * written through SerializerService. Saved and overwritten profiles store what DeepCopy returns
 * for the current portal settings. Commands are built on first read and then reused.
 */
#region

using Portals.Model;
using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.Utils;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

#endregion

namespace Portals.ViewModels;

public class SettingsProfilesWindowViewModel : Bindable
{
    #region Private Fields

    private DelegateCommand _saveSettingsProfileCommand;
    private DelegateCommand<SettingsProfile> _applySettingsProfileCommand;
    private DelegateCommand<SettingsProfile> _deleteSettingsProfileCommand;
    private DelegateCommand<SettingsProfile> _updateSettingsProfileCommand;
    private string _saveFieldText = string.Empty;
    private DelegateCommand<Window> _closeCommand;

    #endregion

    #region Constructors

    public SettingsProfilesWindowViewModel()
    {
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Returns the service's own collection, so adds and removes made here reach every binding on
    /// it and every other user of SettingsService.
    /// </summary>
    public ObservableCollection<SettingsProfile> SettingsProfiles => SettingsService.Instance.SettingsProfiles;

    public string SaveFieldText
    {
        get { return _saveFieldText; }
        // Prism's SetProperty notifies only when the text actually changes, so clearing it after a
        // save updates a bound text box.
        set { SetProperty(ref _saveFieldText, value); }
    }

    /// <summary>
    /// ??= creates each command on its first read; every later read returns that same instance.
    /// </summary>
    public DelegateCommand SaveSettingsProfileCommand => _saveSettingsProfileCommand ??=
                                                             new DelegateCommand(ExecuteSaveSettingsProfileCommand);

    public DelegateCommand<SettingsProfile> ApplySettingsProfileCommand => _applySettingsProfileCommand ??=
                                                                               new DelegateCommand<SettingsProfile>(
                                                                                   ExecuteApplySettingsProfileCommand);

    public DelegateCommand<SettingsProfile> DeleteSettingsProfileCommand => _deleteSettingsProfileCommand ??=
                                                                                new DelegateCommand<SettingsProfile>(
                                                                                    ExecuteDeleteSettingsProfileCommand);

    public DelegateCommand<SettingsProfile> UpdateSettingsProfileCommand => _updateSettingsProfileCommand ??=
                                                                                new DelegateCommand<SettingsProfile>(
                                                                                    ExecuteUpdateSettingsProfileCommand);

    public DelegateCommand<Window> CloseCommand => _closeCommand ??=
                                                       new DelegateCommand<Window>(ExecuteCloseCommand);

    #endregion

    #region Methods

    private void ExecuteSaveSettingsProfileCommand()
    {
        // A null, empty or whitespace-only name is refused with an error before the duplicate
        // check runs.
        if (string.IsNullOrWhiteSpace(SaveFieldText))
        {
            MessageBoxService.Instance.ShowError(Properties.Resources.Error,
                                                 Properties.Resources.NameRequiredMessage);
            return;
        }

        // Both sides are trimmed before comparing, so " Work " clashes with an existing "Work".
        // The comparison is case-sensitive, so "work" does not clash. A profile with a null name
        // yields null and never matches.
        if (SettingsService.Instance.SettingsProfiles
                .Select(profile => profile.Name?.Trim())
                .Contains(SaveFieldText.Trim()))
        {
            MessageBoxService.Instance.ShowError(Properties.Resources.Error,
                                                 Properties.Resources.NameAlreadyExists);
            return;
        }

        // The new profile keeps SaveFieldText untrimmed, even though the duplicate check used the
        // trimmed text.
        SettingsService.Instance.SettingsProfiles.Add(
            new SettingsProfile(SaveFieldText,
                                SerializerService.Instance.DeepCopy(SettingsService.Instance.AppSettings
                                                                        .PortalSettings)));
        SaveFieldText = string.Empty;
        // The list is saved after the add, as a ToList snapshot of the collection.
        SerializerService.Instance.SaveSettingsProfiles(SettingsService.Instance.SettingsProfiles.ToList());
    }

    private void ExecuteApplySettingsProfileCommand(SettingsProfile profile)
    {
        // Applying is handed wholly to SettingsService; this command saves nothing itself.
        SettingsService.Instance.ApplySettingsProfile(profile, true);
    }

    private void ExecuteDeleteSettingsProfileCommand(SettingsProfile profile)
    {
        // The removal and the save run only inside the callback given to ShowYesNo, not directly
        // in this method.
        MessageBoxService.Instance.ShowYesNo(Properties.Resources.AreYouSure,
                                             Properties.Resources.ThisCannotBeUndone,
                                             () =>
                                             {
                                                 SettingsService.Instance.SettingsProfiles.Remove(profile);
                                                 SerializerService.Instance.SaveSettingsProfiles(
                                                     SettingsService.Instance.SettingsProfiles.ToList());
                                             });
    }

    private void ExecuteUpdateSettingsProfileCommand(SettingsProfile profile)
    {
        MessageBoxService.Instance.ShowYesNo($"{Properties.Resources.UpdateLayout}",
                                             $"{Properties.Resources.AreYouSure}\n\n{Properties.Resources.ThisCannotBeUndone}",
                                             () =>
                                             {
                                                 // The new settings replace the profile's previous
                                                 // ones. The next line raises a notice for
                                                 // SettingsProfiles so bindings read the list again.
                                                 profile.Settings = SerializerService.Instance.DeepCopy(
                                                     SettingsService.Instance.AppSettings.PortalSettings);
                                                 OnPropertyChanged(nameof(SettingsProfiles));
                                                 SerializerService.Instance.SaveSettingsProfiles(
                                                     SettingsService.Instance.SettingsProfiles.ToList());
                                                 MessageBoxService.Instance.ShowMessage(
                                                     Properties.Resources.Success,
                                                     Properties.Resources.UpdateWasSuccessful);
                                             });
    }

    private void ExecuteCloseCommand(Window w)
    {
        // Closing saves LayoutService's layouts, not the profiles; each profile change was already
        // saved when it was made.
        SerializerService.Instance.SaveLayouts(LayoutService.Instance.Layouts.ToList());
        w.Close();
    }

    #endregion
}

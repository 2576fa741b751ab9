/*
 * Backs an update prompt. Setting UpdateData stores the update details from AutoUpdater.NET,
 * refreshes the version texts and downloads the change notes. The user can start the update,
 * postpone the reminder by a chosen number of ticks, or toggle automatic updates, which writes
 * straight to the app settings. Closing goes through CloseAction, which whoever owns the window
 * supplies.
 */
#region

using AutoUpdaterDotNET;
using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.Utils;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

#endregion

namespace Portals.ViewModels;

public class UpdateWindowViewModel : Bindable
{
    #region Private Fields

    private DelegateCommand _closeWindowCommand;

    private UpdateInfoEventArgs _updateData = null;
    private string _changeNotes = "Not available :(";

    private DelegateCommand _startUpdateCommand;

    private DelegateCommand _remindMeLaterCommand;

    #endregion

    #region Public Fields

    public Action CloseAction;

    #endregion

    #region Public Properties

    /// <summary>
    /// Defaults to the value of the first entry enumerated from Resources.RemindMeLaterTimes;
    /// ElementAt(0) throws if that dictionary is empty.
    /// </summary>
    public long RemindMeLaterSelectedValue { get; set; } =
        Resources.RemindMeLaterTimes.ElementAt(0).Value;

    /// <summary>
    /// Supplied from outside. It runs after every AutoUpdateInFuture assignment, even when
    /// UpdateSetting finds the value unchanged.
    /// </summary>
    public DelegateCommand AutoUpdateValueChangedCommand { get; set; }

    public Dictionary<string, long> RemindMeLaterTimes => Resources.RemindMeLaterTimes;

    public UpdateInfoEventArgs UpdateData
    {
        get { return _updateData; }
        set
        {
            SetProperty(ref _updateData, value);
            // CurrentVersion and InstalledVersion are computed from UpdateData, so they need their
            // own notices.
            NotifyPropertyChanged(nameof(CurrentVersion), nameof(InstalledVersion));
            // The notes are fetched synchronously on the setter's thread; on a download failure
            // the placeholder notes stay.
            try
            {
                using (WebClient client = new WebClient())
                {
                    ChangeNotes = client.DownloadString(value.ChangelogURL);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to download the change notes: " + e.Message);
            }
        }
    }

    public bool AutoUpdateInFuture
    {
        get => SettingsService.Instance.AppSettings.AutoUpdate.Value;
        set
        {
            UpdateSetting(SettingsService.Instance.AppSettings.AutoUpdate, value, nameof(AutoUpdateInFuture));
            AutoUpdateValueChangedCommand?.Execute();
        }
    }

    public string ChangeNotes
    {
        get { return _changeNotes; }
        set { SetProperty(ref _changeNotes, value); }
    }

    /// <summary>
    /// When UpdateData is null, both version texts read "N/A".
    /// </summary>
    public string CurrentVersion => UpdateData?.CurrentVersion ?? "N/A";

    public string InstalledVersion => UpdateData?.InstalledVersion.ToString() ?? "N/A";

    public DelegateCommand CloseWindowCommand => _closeWindowCommand ??=
                                                     new DelegateCommand(ExecuteCloseWindowCommand);

    public DelegateCommand StartUpdateCommand => _startUpdateCommand ??=
                                                     new DelegateCommand(ExecuteStartUpdateCommand);

    public DelegateCommand RemindMeLaterCommand => _remindMeLaterCommand ??=
                                                       new DelegateCommand(ExecuteRemindMeLaterCommand);

    #endregion

    #region Constructors

    public UpdateWindowViewModel()
    {
    }

    #endregion

    #region Methods

    private void ExecuteCloseWindowCommand()
    {
        CloseAction?.Invoke();
    }

    private void ExecuteStartUpdateCommand()
    {
        if (_updateData != null)
        {
            // The prompt closes before the backup question is asked. DownloadUpdate is called as
            // soon as ShowYesNo returns, so the export happens before the download only if
            // ShowYesNo waits for the answer.
            CloseAction.Invoke();
            MessageBoxService.Instance.ShowYesNo(Properties.Resources.BackupSettings,
                                                 Properties.Resources.BackupSettingsQuestion,
                                                 () =>
                                                 {
                                                     SerializerService.Instance.ExportSettings();
                                                 });
            UpdateService.Instance.DownloadUpdate(_updateData);
        }
    }

    private void ExecuteRemindMeLaterCommand()
    {
        // Example: a selected value of 36,000,000,000 ticks, one hour at 100 ns per tick, sets
        // RemindAt to the current DateTime ticks plus one hour.
        SettingsService.Instance.AppSettings.RemindAt.Value =
            DateTime.Now.Ticks + RemindMeLaterSelectedValue;

        CloseAction?.Invoke();
    }

    #endregion
}

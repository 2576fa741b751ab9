/*
 * Backs the welcome window with commands that open the license-purchase and legal pages, close the
 * window and check an entered license key. Each command is built on first read and cached in its
 * field. A valid key is trimmed, stored in the shared license settings, saved, and then the window
 * closes through CloseWindow.
 */
using System;
using System.Diagnostics;
using Portals.Properties;
using Portals.Services.ProvidedServices;
using Prism.Commands;

namespace Portals.ViewModels;

public class WelcomeWindowViewModel : Utils.Bindable
{
    #region Commands

    /// <summary>
    /// The view attaches its Close method here, and each call is null-checked so the commands still
    /// run when nothing is attached.
    /// </summary>
    public Action CloseWindow;
    private DelegateCommand _closeWindowCommand;
    private DelegateCommand _getLicenseCommand;
    private DelegateCommand _legalCommand;
    private DelegateCommand<string> _checkLicenseCommand;

    public DelegateCommand CloseWindowCommand => _closeWindowCommand ??= new DelegateCommand(ExecuteCloseWindowCommand);

    private void ExecuteCloseWindowCommand()
    {
        CloseWindow?.Invoke();
    }

    public DelegateCommand GetLicenseCommand => _getLicenseCommand ??= new DelegateCommand(ExecuteGetLicenseCommand);

    private void ExecuteGetLicenseCommand()
    {
        // UseShellExecute = true hands the URL to the operating system's registered handler, such
        // as the default browser, instead of running it as an executable.
        Process.Start(new ProcessStartInfo(Static.Resources.GetLicenseURL) {UseShellExecute = true});
    }

    public DelegateCommand LegalCommand => _legalCommand ??= new DelegateCommand(ExecuteLegalCommand);

    private void ExecuteLegalCommand()
    {
        Process.Start(new ProcessStartInfo(Static.Resources.LegalURL) {UseShellExecute = true});
    }

    public DelegateCommand<string> CheckLicenseCommand =>
        _checkLicenseCommand ??= new DelegateCommand<string>(ExecuteCheckLicenseCommand);

    private async void ExecuteCheckLicenseCommand(string key)
    {
        // Null, empty or whitespace-only keys stop here, before any license check runs.
        if (string.IsNullOrWhiteSpace(key))
        {
            MessageBoxService.Instance.ShowMessage(Resources.InvalidLicenseKey,
                Resources.EnterLicenseKeyBlankMessage);
            return;
        }

        if (SettingsService.Instance.License.IsLicensed &&
            !string.IsNullOrWhiteSpace(SettingsService.Instance.License.LicenseKey))
        {
            MessageBoxService.Instance.ShowMessage(Resources.AlreadyLicensed,
                Resources.AlreadyLicensedMessage);
            return;
        }

        if (SettingsService.Instance.License.IsLicensed)
        {
            MessageBoxService.Instance.ShowMessage(Resources.AlreadyLicensed,
                Resources.AlreadyLicensedMessage);
            return;
        }

        try
        {
            var result = await LicenseService.Instance.CheckLicense(key.Trim(), false);
            if (result == LicenseCheckResponse.LICENSE_VALID)
            {
                // The settings are updated before SaveLicense so the trimmed key and licensed flag
                // are what gets persisted, and the window closes only after saving.
                SettingsService.Instance.License.IsLicensed = true;
                SettingsService.Instance.License.LicenseKey = key.Trim();
                SerializerService.Instance.SaveLicense(SettingsService.Instance.License);
                CloseWindow?.Invoke();
            }
            else
                MessageBoxService.Instance.ShowError(Resources.InvalidLicenseKey,
                    Resources.InvalidLicenseKeyMessage2);
        }
        catch
        {
        }
    }

    #endregion Commands
}

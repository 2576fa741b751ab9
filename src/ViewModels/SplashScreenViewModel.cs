/*
 * Drives a splash window. When the window fires its loaded command, app initialization starts
 * through AppManagerService, and the callback passed along closes the window. LoadingText starts
 * as "Loading..." and raises change notices when set.
 */
#region

using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.Utils;
using Prism.Commands;
using System.Windows;

#endregion

namespace Portals.ViewModels;

public class SplashScreenViewModel : Bindable
{
    #region Private Fields

    private string _loadingText = "Loading...";

    private DelegateCommand<Window> _splashScreenLoadedCommand;

    #endregion

    #region Constructors

    public SplashScreenViewModel()
    {
    }

    #endregion

    #region Public Properties

    public string LoadingText
    {
        get { return _loadingText; }
        set { SetProperty(ref _loadingText, value); }
    }

    public DelegateCommand<Window> SplashScreenLoadedCommand => _splashScreenLoadedCommand ??=
                                                                    new DelegateCommand<Window>(
                                                                        ExecuteSplashScreenLoadedCommand);

    #endregion

    #region Methods

    private void ExecuteSplashScreenLoadedCommand(Window w)
    {
        Log.Info("Beginning initialization...");

        // The window is closed only from this callback, so it stays open until AppManagerService
        // invokes it.
        AppManagerService.Instance.InitializeApp(() =>
                                                 {
                                                     w.Close();
                                                 });
    }

    #endregion
}

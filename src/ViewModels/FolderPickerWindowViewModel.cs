/*
 * Holds the state of a folder-picker window: the start folder read from app settings and the
 * folder that gets picked. Choosing a folder stores its full path in SelectedDirectory and then
 * calls CloseAction, which the opener has to assign beforehand and can use to read the path once
 * the window closes.
 */
namespace Portals.ViewModels
{
    using Portals.Services.ProvidedServices;
    using Portals.Utils;
    using Prism.Commands;
    using System;
    using System.IO;
    using System.Windows;

    public class FolderPickerWindowViewModel : Bindable
    {
        public Action CloseAction;
        private DelegateCommand<Window> _closeWindowCommand;
        private DelegateCommand<DirectoryInfo> _directorySelectedCommand;
        
        public DelegateCommand<Window> CloseWindowCommand => _closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand<Window>(ExecuteCloseWindowCommand));

        private void ExecuteCloseWindowCommand(Window window)
        {
            window.Close();
        }

        public string SelectedDirectory { get; set; }

        public string CurrentDirectory => SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value;

        public DelegateCommand<DirectoryInfo> DirectorySelectedCommand => _directorySelectedCommand ?? (_directorySelectedCommand = new DelegateCommand<DirectoryInfo>(ExecuteDirectorySelectedCommand));

        private void ExecuteDirectorySelectedCommand(DirectoryInfo dirInfo)
        {
            SelectedDirectory = dirInfo.FullName;
            CloseAction.Invoke();
        }

    }
}

/*
 * Backs one file or folder entry shown in a portal tab. It exposes display state (name, icon,
 * hover, selection, drag and rename flags) and file facts read live from disk. It also turns UI
 * events, bound as Prism commands, into actions. Behaviour depends on settings reached through
 * Parent.Parent, the portal-level view model two levels up, and on Bindable's SetProperty for
 * change notification. Clicks route through ExecuteClick, which either moves the owning tab into a
 * folder or hands the path to FileIOService to open. Most file facts are recomputed from the file
 * system on each read, so they fall back or throw when the item has gone.
 */
using GongSolutions.Wpf.DragDrop;
using Prism.Commands;
using Portals.Model;
using Portals.Services;
using Portals.Services.ProvidedServices;
using Portals.Utils;
using System;
using System.IO;
using System.Timers;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MediaColor = System.Windows.Media.Color;
using Point = System.Windows.Point;
using DrawingPoint = System.Drawing.Point;

namespace Portals.ViewModels
{
    /// <summary>
    /// Expects a non-null item and tab; the commands and properties below dereference ThisItem and
    /// Parent without checks.
    /// </summary>
    public class PortalItemViewModel : Bindable
    {
        private DelegateCommand _renameCommand;
        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings keep
        /// getting the same instance.
        /// </summary>
        public DelegateCommand RenameCommand => _renameCommand ?? (_renameCommand = new DelegateCommand(ExecuteRenameCommand));

        void ExecuteRenameCommand()
        {
            // Uses the same effective (portal or application-wide) settings and the same
            // case-insensitive link test as GetName, so the rule matches the name being edited.
            string fileExtension = ThisItem.IsDirectory ? "" : Path.GetExtension(ThisItem.FullPath).Trim();
            if (Parent.Parent.PtlSettings.ShowFileExtensions)
            {
                if (fileExtension.ToLower().Equals(".lnk") || fileExtension.ToLower().Equals(".url"))
                {
                    if (Parent.Parent.PtlSettings.HideLinkUrl)
                        FileIOService.Instance.RenameItem(ThisItem.FullPath, Path.GetDirectoryName(ThisItem.FullPath) + "\\" + RenameText + fileExtension);
                    else
                        FileIOService.Instance.RenameItem(ThisItem.FullPath, Path.GetDirectoryName(ThisItem.FullPath) + "\\" + RenameText);
                }
                else FileIOService.Instance.RenameItem(ThisItem.FullPath, Path.GetDirectoryName(ThisItem.FullPath) + "\\" + RenameText);
            }
            else FileIOService.Instance.RenameItem(ThisItem.FullPath, Path.GetDirectoryName(ThisItem.FullPath) + "\\" + RenameText + fileExtension);
            // Reached only if RenameItem returns without throwing; it closes the edit box.
            RenameActive = false;
        }


        private DelegateCommand<System.Windows.Input.KeyEventArgs> _textBoxKeyDownCommand;
        public DelegateCommand<System.Windows.Input.KeyEventArgs> TextBoxKeyDownCommand => _textBoxKeyDownCommand ?? (_textBoxKeyDownCommand = new DelegateCommand<System.Windows.Input.KeyEventArgs>(ExecuteTextBoxKeyDownCommand));

        void ExecuteTextBoxKeyDownCommand(System.Windows.Input.KeyEventArgs e)
        {
            // Only Return commits; every other key, Escape included, leaves the edit open and
            // unchanged here.
            if (e.Key == Key.Return)
                RenameCommand.Execute();
        }


        private DelegateCommand _itemDragEnterCommand;
        public DelegateCommand ItemDragEnterCommand => _itemDragEnterCommand ?? (_itemDragEnterCommand = new DelegateCommand(ExecuteItemDragEnterCommand));

        void ExecuteItemDragEnterCommand()
        {
            // Plain files get no drop highlight; only folders and executables set IsDraggedOver.
            if (ThisItem.IsDirectory || ThisItem.IsExecutable)
                IsDraggedOver = true;
        }


        private DelegateCommand _itemDragLeaveCommand;
        public DelegateCommand ItemDragLeaveCommand => _itemDragLeaveCommand ?? (_itemDragLeaveCommand = new DelegateCommand(ExecuteItemDragLeaveCommand));

        void ExecuteItemDragLeaveCommand()
        {
            IsDraggedOver = false;
        }


        private DelegateCommand _itemDoubleClickCommand;
        public DelegateCommand ItemDoubleClickCommand => _itemDoubleClickCommand ?? (_itemDoubleClickCommand = new DelegateCommand(ExecuteItemDoubleClickCommand));

        void ExecuteItemDoubleClickCommand()
        {
            // When single-click opening is on, the single-click handler has already opened the
            // item, so skipping here keeps it from opening twice.
            if (!Parent.Parent.PtlSettings.SingleClickToOpen)
                ExecuteClick();
        }


        private DelegateCommand _itemSingleClickCommand;
        public DelegateCommand ItemSingleClickCommand => _itemSingleClickCommand ?? (_itemSingleClickCommand = new DelegateCommand(ExecuteItemSingleClickCommand));

        void ExecuteItemSingleClickCommand()
        {
            // A non-null timer means there was a click in the last second. Clicks in that window
            // are ignored, so the second click of a double-click does not open the item again.
            if (_timer == null)
            {
                if (Parent.Parent.PtlSettings.SingleClickToOpen)
                    ExecuteClick();
                _timer = new Timer(1000);
                // Elapsed runs on a thread-pool thread, not the UI thread. It stops and disposes
                // the timer and clears the field, which re-arms this handler.
                _timer.Elapsed += delegate (object sender, ElapsedEventArgs args)
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                };
                _timer.Start();
            }
        }


        private DelegateCommand _itemMouseEnterCommand;
        public DelegateCommand ItemMouseEnterCommand => _itemMouseEnterCommand ?? (_itemMouseEnterCommand = new DelegateCommand(ExecuteItemMouseEnterCommand));

        void ExecuteItemMouseEnterCommand()
        {
            IsMouseOver = true;
        }


        private DelegateCommand _itemMouseLeaveCommand;
        public DelegateCommand ItemMouseLeaveCommand => _itemMouseLeaveCommand ?? (_itemMouseLeaveCommand = new DelegateCommand(ExecuteItemMouseLeaveCommand));

        void ExecuteItemMouseLeaveCommand()
        {
            IsMouseOver = false;
        }


        private DelegateCommand _itemPreviewMouseRightButtonUpCommand;
        public DelegateCommand ItemPreviewMouseRightButtonUpCommand => _itemPreviewMouseRightButtonUpCommand ?? (_itemPreviewMouseRightButtonUpCommand = new DelegateCommand(ExecuteItemPreviewMouseRightButtonUpCommand));

        void ExecuteItemPreviewMouseRightButtonUpCommand()
        {
            // Read first so the menu is placed where the button was released.
            DrawingPoint cursorPosition = System.Windows.Forms.Cursor.Position;
            // ContextMenuOpen is true only while ShowWindowsContextMenu runs. The menu acts on all
            // of the portal's selected items, not just this one.
            ContextMenuOpen = true;
            Parent.Parent.ShowWindowsContextMenu(Parent.Parent.SelectedItems, cursorPosition);
            ContextMenuOpen = false;
            // A minimize the portal asked for is applied here, after the menu call has returned.
            if (Parent.Parent.WantsMinimize)
                Parent.Parent.IsMinimized = true;
        }


        #region Properties

        private ImageSource _icon = null;
        public ImageSource Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value); }
        }

        /// <summary>
        /// Has no backing field and is recomputed through GetName on each read. A settings change
        /// reaches the view only once a change notification for Name is raised.
        /// </summary>
        public string Name
        {
            get
            {
                return GetName();
            }
        }

        string _renameText;
        /// <summary>
        /// Reads attributes only if the path exists as the kind of item it is recorded as, folder
        /// or file. A missing item, a kind mismatch or any exception gives false rather than
        /// throwing into the binding.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                try
                {
                    if ((IsDirectory && Directory.Exists(ThisItem.FullPath)) || (!IsDirectory && File.Exists(ThisItem.FullPath)))
                    {
                        System.IO.FileAttributes attributes = File.GetAttributes(ThisItem.FullPath);
                        return attributes.HasFlag(FileAttributes.Hidden);
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same existence check and false-on-failure rule as IsHidden, testing the System flag
        /// instead.
        /// </summary>
        public bool IsSystem
        {
            get
            {
                try
                {
                    if ((IsDirectory && Directory.Exists(ThisItem.FullPath)) || (!IsDirectory && File.Exists(ThisItem.FullPath)))
                    {
                        System.IO.FileAttributes attributes = File.GetAttributes(ThisItem.FullPath);
                        return attributes.HasFlag(FileAttributes.System);
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        bool _isMouseOver = false;
        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set { SetProperty(ref _isMouseOver, value); }
        }

        bool _isSelected = false;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        bool _isDraggedOver = false;
        public bool IsDraggedOver
        {
            get { return _isDraggedOver; }
            set { SetProperty(ref _isDraggedOver, value); }
        }

        bool _renameActive = false;
        public bool RenameActive
        {
            get { return _renameActive; }
            set { SetProperty(ref _renameActive, value); }
        }
        public string RenameText
        {
            get { return _renameText; }
            set { SetProperty(ref _renameText, value); }
        }

        public bool IsDirectory
        {
            get
            {
                return ThisItem.IsDirectory;
            }
        }

        /// <summary>
        /// Includes the leading dot, as in ".txt", and is empty for a name without one.
        /// </summary>
        public string FileExtension
        {
            get
            {
                return Path.GetExtension(ThisItem.FullPath);
            }
        }

        /// <summary>
        /// For a missing path, File.GetLastWriteTime returns a fixed placeholder time instead of
        /// throwing; CreationDate behaves the same way.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get
            {
                return File.GetLastWriteTime(ThisItem.FullPath);
            }
        }

        public DateTime CreationDate
        {
            get
            {
                return File.GetCreationTime(ThisItem.FullPath);
            }
        }

        /// <summary>
        /// Throws if the item no longer exists. Otherwise it gives the flag names joined by commas,
        /// such as "Hidden, Archive".
        /// </summary>
        public string Attributes
        {
            get
            {
                return File.GetAttributes(ThisItem.FullPath).ToString();
            }
        }

        /// <summary>
        /// Size in kilobytes, rounded up. 1500 bytes is 1.46 KB and reads as 2, a 1-byte file reads
        /// as 1, and an empty file reads as 0; directories read as 0.
        /// </summary>
        public double FileSize
        {
            get
            {
                try
                {
                    double sizeInKilobytes = 0;

                    try
                    {
                        // A missing file is logged and leaves 0. Any other failure, such as denied
                        // access, is caught by the outer handler and also gives 0.
                        if (!File.GetAttributes(ThisItem.FullPath).HasFlag(FileAttributes.Directory))
                            sizeInKilobytes = Math.Ceiling((new FileInfo(ThisItem.FullPath).Length / 1024.00));
                    }
                    catch (FileNotFoundException)
                    {
                        Static.Log.Error("Failed to get file size for: " + ThisItem.FullPath);
                    }

                    return sizeInKilobytes;
                }
                catch
                {
                    return 0;
                }
            }
        }

        bool _contextMenuOpen = false;
        public bool ContextMenuOpen
        {
            get { return _contextMenuOpen; }
            // Plain assignment without SetProperty, so changes raise no notification to the view.
            set { _contextMenuOpen = value; }
        }

        /// <summary>
        /// The owning tab; its own Parent is the portal-level view model that holds settings,
        /// selection and window state.
        /// </summary>
        public PortalTabViewModel Parent
        {
            get
            {
                return _parent;
            }
        }
        #endregion
        #region Variables
        PortalTabViewModel _parent;
        #endregion

        public PortalItem ThisItem { get; set; }

        /// <summary>
        /// Only stores the references; Icon stays null until something assigns it.
        /// </summary>
        public PortalItemViewModel(PortalItem portalItem, PortalTabViewModel parent)
        {
            ThisItem = portalItem;
            _parent = parent;
        }

        /// <summary>
        /// Non-null only during the one-second window after a single click.
        /// </summary>
        Timer _timer;

        private string GetName()
        {
            // Folder names keep any dots, since DirectoryInfo.Name is the last path segment as is.
            if (ThisItem.IsDirectory) return (new DirectoryInfo(ThisItem.FullPath).Name);
            else
            {
                // A portal-specific value wins when marked overridden; otherwise the
                // application-wide default applies.
                bool showFileExtensions = _parent.Parent.ThisPortal.Settings.ShowFileExtensions.IsOverridden ? _parent.Parent.ThisPortal.Settings.ShowFileExtensions.Value : SettingsService.Instance.AppSettings.PortalSettings.ShowFileExtensions.Value;
                bool hideLinkUrl = _parent.Parent.ThisPortal.Settings.HideLinkUrl.IsOverridden ? _parent.Parent.ThisPortal.Settings.HideLinkUrl.Value : SettingsService.Instance.AppSettings.PortalSettings.HideLinkUrl.Value;
                // With both settings on, Tools.lnk shows as Tools. report.pdf shows as report.pdf
                // with extensions shown and as report with them hidden.
                if (showFileExtensions)
                {
                    if (hideLinkUrl)
                    {
                        // Lowercased here, so link detection for display is case-insensitive.
                        if (Path.GetExtension(ThisItem.FullPath).ToLower().Equals(".lnk") || Path.GetExtension(ThisItem.FullPath).ToLower().Equals(".url"))
                            return (Path.GetFileNameWithoutExtension(ThisItem.FullPath));
                        else return (Path.GetFileName(ThisItem.FullPath));
                    }
                    else return (Path.GetFileName(ThisItem.FullPath));
                }
                else return (Path.GetFileNameWithoutExtension(ThisItem.FullPath));
            }
        }


        void ExecuteClick()
        {
            // Folders open inside the tab only when NavigateWithinPortal is set; otherwise folders
            // and files alike go to FileIOService.
            if (ThisItem.IsDirectory && _parent.Parent.PtlSettings.NavigateWithinPortal)
            {
                // The current path is pushed before ReconnectTab replaces it, so the stack keeps
                // the folder to return to.
                _parent.NavigationStack.Add(_parent.ThisTab.Path.Value);
                _parent.ReconnectTab(ThisItem.FullPath);
                // Raises "Navigated" on the portal view model so its listeners learn that the tab
                // has moved.
                _parent.Parent.NotifyPropertyChanged("Navigated");
            }
            else
                FileIOService.Instance.OpenFiles(new string[] { ThisItem.FullPath }, null);
        }
    }
}

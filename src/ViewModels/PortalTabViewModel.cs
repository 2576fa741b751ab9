using Portals.Model;
using Portals.Model.Enum;
using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.Utils;
using Portals.Win32;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace Portals.ViewModels
{
    /// <summary>
    /// One tab of a portal: the items of the folder at ThisTab.Path, kept up to date by a folder
    /// watcher, with navigation into sub folders and back.
    /// </summary>
    public class PortalTabViewModel : Bindable
    {
        /// <summary>
        /// Icons by extension, icon size and overlay setting, shared by every tab; used only with
        /// AppSettings.CacheIconsPerFileExtension.
        /// </summary>
        private static readonly BoundedCache<string, ImageSource> IconCache = new BoundedCache<string, ImageSource>(500);

        /// <summary>
        /// Files whose icon differs from one file to the next, so never taken from the cache.
        /// </summary>
        private static readonly string[] PerFileIconExtensions = { ".exe", ".lnk", ".url", ".ico" };

        /// <summary>
        /// Programs: files dropped on them are opened with them.
        /// </summary>
        private static readonly string[] ExecutableExtensions = { ".exe", ".bat", ".cmd", ".com" };

        private Utils.Monitor _monitor;
        /// <summary>
        /// Raised by every load; a load or icon thread that finds it changed drops its results.
        /// </summary>
        private volatile int _loadGeneration = 0;
        /// <summary>
        /// Set when the icons must all be read again (icon size or overlays changed); cleared once
        /// an icon thread has read them all.
        /// </summary>
        private bool _iconsStale = false;
        private bool _isLoaded = false;
        private string _displayName;
        private string _filter;

        public PortalTabViewModel(PortalTab tab, PortalWindowViewModel parent)
        {
            ThisTab = tab;
            Parent = parent;
            // The lists bind to Items, so they show its default view, which the search filters.
            CollectionViewSource.GetDefaultView(Items).Filter = item => string.IsNullOrEmpty(_filter) || ((PortalItemViewModel)item).Name.Contains(_filter, StringComparison.CurrentCultureIgnoreCase);
        }

        #region Properties

        public PortalTab ThisTab { get; }

        public PortalWindowViewModel Parent { get; }

        public ObservableRangeCollection<PortalItemViewModel> Items { get; } = new ObservableRangeCollection<PortalItemViewModel>();

        /// <summary>
        /// The folders navigated away from, the last one first to go back to.
        /// </summary>
        public List<string> NavigationStack { get; } = new List<string>();

        /// <summary>
        /// True once the folder has been read for the first time.
        /// </summary>
        public bool IsLoaded
        {
            get { return _isLoaded; }
            private set { SetProperty(ref _isLoaded, value); }
        }

        /// <summary>
        /// The folder's name, or its shell display name with UseDisplayName.
        /// </summary>
        public string Title
        {
            get
            {
                string path = ThisTab.Path.Value;
                if (Parent.PtlSettings.UseDisplayName)
                {
                    return _displayName ??= ShellIcons.GetDisplayName(path);
                }
                string name = Path.GetFileName(Path.TrimEndingDirectorySeparator(path));
                // A drive root has no folder name.
                return string.IsNullOrEmpty(name) ? path : name;
            }
        }

        /// <summary>
        /// Text the shown items' names must contain (case-insensitive); null or empty shows all.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                CollectionViewSource.GetDefaultView(Items).Refresh();
            }
        }

        private DelegateCommand _backCommand;
        public DelegateCommand BackCommand => _backCommand ??= new DelegateCommand(ExecuteBackCommand);

        void ExecuteBackCommand()
        {
            if (NavigationStack.Count == 0)
            {
                return;
            }
            string path = NavigationStack[NavigationStack.Count - 1];
            NavigationStack.RemoveAt(NavigationStack.Count - 1);
            ReconnectTab(path);
            Parent.NotifyPropertyChanged("Navigated");
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shows another folder in this tab: sets ThisTab.Path, reads it and watches it.
        /// </summary>
        public void ReconnectTab(string path)
        {
            ThisTab.Path.Value = path;
            _displayName = null;
            Items.Clear();
            Load();
            Watch();
            NotifyPropertyChanged(nameof(Title));
            Parent.NotifyPropertyChanged(nameof(PortalWindowViewModel.PortalName));
            Parent.SaveLater();
        }

        /// <summary>
        /// Reads the folder off the UI thread and shows its items (hidden ones only with
        /// ShowHiddenFilesAndFolders, system ones only with ShowSystemFiles), sorted by
        /// ThisTab.SortType or in the custom order; then loads the icons that are missing, or all
        /// of them with reloadIcons.
        /// </summary>
        public void Load(bool reloadIcons = false)
        {
            int generation = ++_loadGeneration;
            if (reloadIcons)
            {
                _iconsStale = true;
            }
            string path = ThisTab.Path.Value;
            bool showHidden = Parent.PtlSettings.ShowHiddenFilesAndFolders;
            bool showSystem = Parent.PtlSettings.ShowSystemFiles;
            PortalSortType sortType = ThisTab.SortType.Value;
            List<string> customOrder = ThisTab.CustomSortOrderEnabled.Value ? ThisTab.CustomSortOrder.Value.Select(item => item.FullPath).ToList() : null;
            Dispatcher dispatcher = Application.Current.Dispatcher;

            Task.Run(() =>
            {
                List<PortalItem> items = ReadFolder(path, showHidden, showSystem, sortType, customOrder);
                dispatcher.InvokeAsync(() =>
                {
                    if (generation == _loadGeneration)
                    {
                        ShowItems(items);
                    }
                });
            });
        }

        /// <summary>
        /// Watches the folder and reloads on every change, replacing the previous watcher.
        /// </summary>
        public void Watch()
        {
            _monitor?.Dispose();
            _monitor = null;
            string path = ThisTab.Path.Value;
            if (Directory.Exists(path))
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;
                // The monitor calls back on a timer thread once the changes have settled.
                _monitor = new Utils.Monitor(path, () => dispatcher.InvokeAsync(() => Load()));
            }
        }

        /// <summary>
        /// Stops watching the folder and drops any load in progress (the portal is closing).
        /// </summary>
        public void StopWatching()
        {
            _loadGeneration++;
            _monitor?.Dispose();
            _monitor = null;
        }

        /// <summary>
        /// Shows the items in the custom order, which starts as the current order the first time.
        /// </summary>
        public void EnableCustomSortOrder()
        {
            if (ThisTab.CustomSortOrder.Value.Count == 0)
            {
                ThisTab.CustomSortOrder.Value = Items.Select(item => item.ThisItem).ToList();
            }
            ThisTab.CustomSortOrderEnabled.Value = true;
            Load();
            Parent.SaveLater();
        }

        /// <summary>
        /// The effect of dropping these paths (and, when dragged from a portal, these items) on
        /// the target item, or on the tab itself when target is null.
        /// </summary>
        public DragDropEffects GetDropEffect(string[] paths, PortalItemViewModel[] dragged, PortalItemViewModel target, bool copyKey)
        {
            if (paths == null || !Parent.PtlSettings.DragDropEnabled)
            {
                return DragDropEffects.None;
            }
            if (target != null && target.ThisItem.IsExecutable)
            {
                return DragDropEffects.Copy;
            }
            if (IsReorder(dragged, target))
            {
                return DragDropEffects.Move;
            }
            string folder = DropFolder(target);
            if (paths.All(path => IsInOrIsFolder(path, folder)))
            {
                return DragDropEffects.None;
            }
            if (copyKey)
            {
                return DragDropEffects.Copy;
            }
            // As in Explorer: moved on the same drive, copied to another.
            return string.Equals(Path.GetPathRoot(paths[0]), Path.GetPathRoot(folder), StringComparison.OrdinalIgnoreCase)
                ? DragDropEffects.Move : DragDropEffects.Copy;
        }

        /// <summary>
        /// Drops the paths: a program opens them, a folder item receives them, the tab's folder
        /// receives them otherwise; items dragged within this tab are reordered when the custom
        /// order is on.
        /// </summary>
        public void Drop(string[] paths, PortalItemViewModel[] dragged, PortalItemViewModel target, DragDropEffects effect)
        {
            if (effect == DragDropEffects.None)
            {
                return;
            }
            if (target != null && target.ThisItem.IsExecutable)
            {
                FileIOService.Instance.OpenFiles(new string[] { target.ThisItem.FullPath }, paths);
                return;
            }
            if (IsReorder(dragged, target))
            {
                Reorder(dragged, target);
                return;
            }
            string folder = DropFolder(target);
            string[] toDrop = paths.Where(path => !IsInOrIsFolder(path, folder)).ToArray();
            if (effect == DragDropEffects.Copy)
            {
                FileIOService.Instance.CopyItems(toDrop, folder);
            }
            else
            {
                FileIOService.Instance.MoveItems(toDrop, folder);
            }
        }

        #endregion

        #region Private methods

        private static List<PortalItem> ReadFolder(string path, bool showHidden, bool showSystem, PortalSortType sortType, List<string> customOrder)
        {
            var entries = new List<FileSystemInfo>();
            try
            {
                foreach (FileSystemInfo info in new DirectoryInfo(path).EnumerateFileSystemInfos())
                {
                    if ((info.Attributes.HasFlag(FileAttributes.Hidden) && !showHidden) || (info.Attributes.HasFlag(FileAttributes.System) && !showSystem))
                    {
                        continue;
                    }
                    entries.Add(info);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to read the folder " + path + ": " + e.Message);
            }

            // Folders first, then by the sort type, ascending.
            IOrderedEnumerable<FileSystemInfo> folderFirst = entries.OrderByDescending(info => info is DirectoryInfo);
            IEnumerable<FileSystemInfo> sorted = sortType switch
            {
                PortalSortType.Type => folderFirst.ThenBy(info => info.Extension, StringComparer.CurrentCultureIgnoreCase).ThenBy(info => info.Name, StringComparer.CurrentCultureIgnoreCase),
                PortalSortType.LastModifiedDate => folderFirst.ThenBy(info => info.LastWriteTime),
                PortalSortType.CreationDate => folderFirst.ThenBy(info => info.CreationTime),
                PortalSortType.FileSize => folderFirst.ThenBy(info => info is FileInfo file ? file.Length : 0),
                _ => folderFirst.ThenBy(info => info.Name, StringComparer.CurrentCultureIgnoreCase),
            };
            if (customOrder != null)
            {
                // Items of the custom order come in its order, the others after them as sorted
                // (OrderBy keeps the order of equal keys).
                var positions = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < customOrder.Count; i++)
                {
                    positions.TryAdd(customOrder[i], i);
                }
                sorted = sorted.OrderBy(info => positions.TryGetValue(info.FullName, out int position) ? position : int.MaxValue);
            }

            return sorted.Select(info => new PortalItem(info.FullName, info is DirectoryInfo,
                info is FileInfo && ExecutableExtensions.Contains(info.Extension.ToLowerInvariant()))).ToList();
        }

        /// <summary>
        /// Replaces the shown items, keeping the view models (and icons) of the items still there.
        /// </summary>
        private void ShowItems(List<PortalItem> items)
        {
            var existing = Items.ToDictionary(item => item.ThisItem.FullPath, StringComparer.OrdinalIgnoreCase);
            List<PortalItemViewModel> viewModels = items.Select(item =>
                existing.TryGetValue(item.FullPath, out PortalItemViewModel viewModel) && viewModel.IsDirectory == item.IsDirectory
                    ? viewModel
                    : new PortalItemViewModel(item, this)).ToList();
            Items.ReplaceRange(viewModels);
            LoadIcons(_iconsStale ? viewModels : viewModels.Where(item => item.Icon == null).ToList());

            if (!IsLoaded)
            {
                IsLoaded = true;
                Parent.TabLoaded();
            }
        }

        /// <summary>
        /// Reads the icons on a background STA thread (the shell's image lists are COM) at the
        /// portal's IconSize, with overlays when ShowIconOverlays, and sets them on the UI thread.
        /// </summary>
        private void LoadIcons(List<PortalItemViewModel> items)
        {
            int generation = _loadGeneration;
            int size = Parent.PtlSettings.IconSize;
            bool overlays = Parent.PtlSettings.ShowIconOverlays;
            bool useCache = SettingsService.Instance.AppSettings.CacheIconsPerFileExtension.Value;
            Dispatcher dispatcher = Application.Current.Dispatcher;

            var thread = new Thread(() =>
            {
                foreach (PortalItemViewModel item in items)
                {
                    if (generation != _loadGeneration)
                    {
                        return;
                    }
                    ImageSource icon = GetIcon(item.ThisItem, size, overlays, useCache);
                    dispatcher.InvokeAsync(() => item.Icon = icon, DispatcherPriority.Background);
                }
                dispatcher.InvokeAsync(() =>
                {
                    if (generation == _loadGeneration)
                    {
                        _iconsStale = false;
                    }
                });
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private static ImageSource GetIcon(PortalItem item, int size, bool overlays, bool useCache)
        {
            string extension = Path.GetExtension(item.FullPath).ToLowerInvariant();
            bool cacheable = useCache && !item.IsDirectory && !PerFileIconExtensions.Contains(extension);
            string key = extension + "|" + size + "|" + overlays;
            if (cacheable && IconCache.TryGetValue(key, out ImageSource cached))
            {
                return cached;
            }
            ImageSource icon = ShellIcons.GetIcon(item.FullPath, size, overlays);
            if (cacheable && icon != null)
            {
                IconCache.Add(key, icon);
            }
            return icon;
        }

        /// <summary>
        /// Items dragged within this tab and dropped on anything but a folder or program are
        /// reordered when the custom order is on.
        /// </summary>
        private bool IsReorder(PortalItemViewModel[] dragged, PortalItemViewModel target)
        {
            return dragged != null && ThisTab.CustomSortOrderEnabled.Value && dragged.All(item => item.Parent == this)
                && (target == null || !(target.IsDirectory || target.ThisItem.IsExecutable));
        }

        /// <summary>
        /// Puts the dragged items before the target (at the end when dropped on the tab itself) and
        /// saves the new custom order.
        /// </summary>
        private void Reorder(PortalItemViewModel[] dragged, PortalItemViewModel target)
        {
            if (target != null && dragged.Contains(target))
            {
                return;
            }
            foreach (PortalItemViewModel item in dragged)
            {
                Items.Remove(item);
            }
            int index = target == null ? Items.Count : Items.IndexOf(target);
            foreach (PortalItemViewModel item in dragged)
            {
                Items.Insert(index++, item);
            }
            ThisTab.CustomSortOrder.Value = Items.Select(item => item.ThisItem).ToList();
            Parent.SaveLater();
        }

        private string DropFolder(PortalItemViewModel target)
        {
            return target != null && target.IsDirectory ? target.ThisItem.FullPath : ThisTab.Path.Value;
        }

        /// <summary>
        /// True for an item already in that folder, or the folder itself: dropping it there does nothing.
        /// </summary>
        private static bool IsInOrIsFolder(string path, string folder)
        {
            return string.Equals(Path.GetDirectoryName(path), Path.TrimEndingDirectorySeparator(folder), StringComparison.OrdinalIgnoreCase)
                || string.Equals(path, folder, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}

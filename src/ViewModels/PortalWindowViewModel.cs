using Microsoft.Win32;
using Portals.Model;
using Portals.Model.Enum;
using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.Utils;
using Portals.Views;
using Portals.Win32;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using WindowsAPICodePack.Dialogs;

namespace Portals.ViewModels
{
    /// <summary>
    /// One portal window: its model (ThisPortal), its own settings (PtlSettings, scoped to this
    /// portal), its tabs, and the window behaviour (placement, lock, hide, minimise, close).
    /// </summary>
    public class PortalWindowViewModel : Bindable
    {
        #region Fields

        private PortalTabViewModel _selectedTab;
        private bool _loaded = false;
        /// <summary>
        /// Set while the window is being sized from code (minimise/expand and its animation), so
        /// those sizes are not taken as the user's.
        /// </summary>
        private bool _applyingSize = false;
        private int _sizeGeneration = 0;
        private PortalSettingsWindow _settingsWindow;

        #endregion

        public PortalWindowViewModel(Portal portal)
        {
            ThisPortal = portal;
            PtlSettings = new PortalWindowSettingsViewModel(true, portal, args =>
            {
                if (AppManagerService.Instance.AppLoaded)
                {
                    PortalSaveService.Instance.SchedulePortalsSave();
                }
                SettingChanged(args.PropertyName);
            });
            Tabs = new ObservableCollection<PortalTabViewModel>(portal.Tabs.Value.Select(tab => new PortalTabViewModel(tab, this)));
            _selectedTab = Tabs.FirstOrDefault();
        }

        #region Events

        /// <summary>
        /// Raised while the left mouse button is down on the header (or the content area) to move
        /// the window; PortalWindow answers with DragMove, which returns when the button is released.
        /// </summary>
        public event Action DragMoveWindow;

        /// <summary>
        /// Raised by ClosePortal; PortalWindow answers with Close.
        /// </summary>
        public event Action Close;

        #endregion

        #region Properties

        public Portal ThisPortal { get; }

        public PortalWindow ThisWindow { get; private set; }

        public PortalWindowSettingsViewModel PtlSettings { get; }

        /// <summary>
        /// The settings pages show their override toggles for a portal.
        /// </summary>
        public bool ShowOverrideButtons { get; } = true;

        public ObservableCollection<PortalTabViewModel> Tabs { get; }

        public PortalTabViewModel SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (SetProperty(ref _selectedTab, value))
                {
                    NotifyPropertyChanged(nameof(PortalName), "Navigated");
                }
            }
        }

        /// <summary>
        /// The items selected in the selected tab, kept up to date by PortalWindow.
        /// </summary>
        public List<PortalItemViewModel> SelectedItems { get; set; } = new List<PortalItemViewModel>();

        /// <summary>
        /// True once every tab has loaded its folder for the first time.
        /// </summary>
        public bool Loaded
        {
            get { return _loaded; }
            private set { SetProperty(ref _loaded, value); }
        }

        public string PortalName => SelectedTab?.Title ?? string.Empty;

        /// <summary>
        /// True when the selected tab has navigated into a sub folder, so the back button shows.
        /// PortalItemViewModel raises "Navigated" after navigating.
        /// </summary>
        public bool Navigated => SelectedTab != null && SelectedTab.NavigationStack.Count > 0;

        public bool IsLocked
        {
            get { return ThisPortal.IsLocked.Value; }
            set
            {
                ThisPortal.IsLocked.Value = value;
                UpdateResizeBorder();
                NotifyPropertyChanged(nameof(IsLocked));
                SaveLater();
            }
        }

        public bool IsHidden
        {
            get { return ThisPortal.IsHidden.Value; }
            set
            {
                ThisPortal.IsHidden.Value = value;
                // Before loading, the window is shown (or not) once the tabs have loaded.
                if (Loaded)
                {
                    if (value)
                    {
                        ThisWindow.Hide();
                    }
                    else
                    {
                        ThisWindow.Show();
                    }
                }
                NotifyPropertyChanged(nameof(IsHidden));
                SaveLater();
            }
        }

        /// <summary>
        /// Minimised, the window collapses to its header (its height, or its width when the header
        /// is docked left or right); the expanded size stays in ThisPortal.Width/Height.
        /// </summary>
        public bool IsMinimized
        {
            get { return ThisPortal.IsMinimized.Value; }
            set
            {
                WantsMinimize = false;
                if (ThisPortal.IsMinimized.Value == value)
                {
                    return;
                }
                ThisPortal.IsMinimized.Value = value;
                ApplySize(ThisWindow.IsVisible);
                NotifyPropertyChanged(nameof(IsMinimized));
                SaveLater();
            }
        }

        /// <summary>
        /// A minimise asked for while an item's context menu was open; PortalItemViewModel applies
        /// it once the menu has closed.
        /// </summary>
        public bool WantsMinimize { get; set; } = false;

        /// <summary>
        /// The width of one item in the icons view, margins included.
        /// </summary>
        public double ItemWidth => PtlSettings.ItemMargin + PtlSettings.IconSize * PtlSettings.ItemWidthMultiplier + PtlSettings.ItemMarginRight;

        /// <summary>
        /// The height of one item in the icons view, margins included.
        /// </summary>
        public double ItemHeight => PtlSettings.ItemMarginTop + PtlSettings.IconSize + PtlSettings.IconTextSpacing + PtlSettings.ItemTextHeight + PtlSettings.ItemMarginBottom;

        /// <summary>
        /// The size of the window when minimised: the header and the border on both sides.
        /// </summary>
        public double HeaderHeightPlusBorderThickness => PtlSettings.HeaderHeight + 2 * PtlSettings.BorderThickness;

        /// <summary>
        /// The height of the content area at the expanded size. The content keeps it while the
        /// window collapses, so the items are cut off rather than laid out again.
        /// </summary>
        public double ContentHeight
        {
            get
            {
                bool headerAboveOrBelow = !PtlSettings.HeaderHidden && !HeaderOnSide;
                return Math.Max(0, ThisPortal.Height.Value - 2 * PtlSettings.BorderThickness - (headerAboveOrBelow ? PtlSettings.HeaderHeight : 0));
            }
        }

        private bool HeaderOnSide => PtlSettings.HeaderDock == Dock.Left || PtlSettings.HeaderDock == Dock.Right;

        #endregion

        #region Settings pages

        public List<double> FontSizes => Resources.FontSizes;

        public Dictionary<string, int> IconSizes => Resources.IconSizes;

        public Dictionary<string, Dock> HeaderPositions => Resources.HeaderPositions;

        public Dictionary<string, Dock> TabStripPositions => Resources.TabStripPositions;

        public Dictionary<string, Stretch> ImageStretch => Resources.ImageStretch;

        public Dictionary<string, TileMode> TileModes => Resources.TileModes;

        public Dictionary<string, int> ViewTypes => Resources.ViewTypes;

        public Dictionary<string, int> TextAlignments => Resources.TextAlignments;

        public List<FontFamily> FontFamilies => Resources.FontFamilies;

        public AppSettingsViewModel AppSettings => AppManagerService.Instance.MainWindowViewModel.AppSettings;

        private DelegateCommand _selectHeaderBackgroundImageCommand;
        public DelegateCommand SelectHeaderBackgroundImageCommand => _selectHeaderBackgroundImageCommand ??= new DelegateCommand(ExecuteSelectHeaderBackgroundImageCommand);

        void ExecuteSelectHeaderBackgroundImageCommand()
        {
            string path = PickImage();
            if (path != null)
            {
                PtlSettings.HeaderBackgroundImagePath = path;
            }
        }

        private DelegateCommand _selectContentBackgroundImageCommand;
        public DelegateCommand SelectContentBackgroundImageCommand => _selectContentBackgroundImageCommand ??= new DelegateCommand(ExecuteSelectContentBackgroundImageCommand);

        void ExecuteSelectContentBackgroundImageCommand()
        {
            string path = PickImage();
            if (path != null)
            {
                PtlSettings.ContentBackgroundImagePath = path;
            }
        }

        /// <summary>
        /// The column settings have no override, so they are picked for all portals, as from the
        /// main window.
        /// </summary>
        public DelegateCommand SelectColumnsCommand => AppManagerService.Instance.MainWindowViewModel.SelectColumnsCommand;

        #endregion

        #region Header commands

        private DelegateCommand _toggleLockCommand;
        public DelegateCommand ToggleLockCommand => _toggleLockCommand ??= new DelegateCommand(() => IsLocked = !IsLocked);

        private DelegateCommand _toggleMinimizeCommand;
        public DelegateCommand ToggleMinimizeCommand => _toggleMinimizeCommand ??= new DelegateCommand(() => IsMinimized = !IsMinimized);

        private DelegateCommand _searchCommand;
        public DelegateCommand SearchCommand => _searchCommand ??= new DelegateCommand(ExecuteSearchCommand);

        void ExecuteSearchCommand()
        {
            // The input window stays open beside the portal; each change of its text filters the
            // tab, and closing it shows every item again.
            PortalTabViewModel tab = SelectedTab;
            MessageBoxService.Instance.ShowInputWindow(Properties.Resources.Search, Properties.Resources.SearchInsideThisPortal, false,
                text => tab.Filter = text, tab.Filter, text => tab.Filter = null);
        }

        private DelegateCommand _customizeCommand;
        public DelegateCommand CustomizeCommand => _customizeCommand ??= new DelegateCommand(ExecuteCustomizeCommand);

        void ExecuteCustomizeCommand()
        {
            if (_settingsWindow == null)
            {
                _settingsWindow = new PortalSettingsWindow(this);
                _settingsWindow.Closed += (s, e) => _settingsWindow = null;
                _settingsWindow.Show();
            }
            else
            {
                _settingsWindow.Activate();
            }
        }

        private DelegateCommand<string> _sortCommand;
        /// <summary>
        /// Sorts the selected tab by the PortalSortType named by the parameter.
        /// </summary>
        public DelegateCommand<string> SortCommand => _sortCommand ??= new DelegateCommand<string>(ExecuteSortCommand);

        void ExecuteSortCommand(string sortType)
        {
            SelectedTab.ThisTab.SortType.Value = Enum.Parse<PortalSortType>(sortType);
            SelectedTab.ThisTab.CustomSortOrderEnabled.Value = false;
            SelectedTab.Load();
            SaveLater();
        }

        private DelegateCommand _customSortOrderCommand;
        public DelegateCommand CustomSortOrderCommand => _customSortOrderCommand ??= new DelegateCommand(() => SelectedTab.EnableCustomSortOrder());

        private DelegateCommand _closePortalCommand;
        public DelegateCommand ClosePortalCommand => _closePortalCommand ??= new DelegateCommand(() => ClosePortal(true, false));

        private DelegateCommand _addTabCommand;
        public DelegateCommand AddTabCommand => _addTabCommand ??= new DelegateCommand(ExecuteAddTabCommand);

        void ExecuteAddTabCommand()
        {
            string folder;
            using (var dialog = new CommonOpenFileDialog())
            {
                dialog.IsFolderPicker = true;
                dialog.DefaultDirectory = SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value;
                dialog.InitialDirectory = SettingsService.Instance.AppSettings.DefaultFolderPickerFolder.Value;
                // Any result other than Ok, including cancel, adds nothing.
                if (dialog.ShowDialog(ThisWindow) != CommonFileDialogResult.Ok || string.IsNullOrWhiteSpace(dialog.FileName))
                {
                    return;
                }
                folder = dialog.FileName;
            }
            if (Tabs.Any(tab => string.Equals(tab.ThisTab.Path.Value, folder, StringComparison.OrdinalIgnoreCase)))
            {
                MessageBoxService.Instance.ShowError(Properties.Resources.AddTab, Properties.Resources.TabAlreadyExistsMessage);
                return;
            }
            var portalTab = new PortalTab(folder);
            ThisPortal.Tabs.Value.Add(portalTab);
            var tabViewModel = new PortalTabViewModel(portalTab, this);
            Tabs.Add(tabViewModel);
            // The portal has loaded already, so TabLoaded leaves the window where and as it is.
            tabViewModel.Load();
            tabViewModel.Watch();
            SelectedTab = tabViewModel;
            SaveLater();
        }

        private DelegateCommand _closeTabCommand;
        public DelegateCommand CloseTabCommand => _closeTabCommand ??= new DelegateCommand(ExecuteCloseTabCommand);

        void ExecuteCloseTabCommand()
        {
            if (Tabs.Count <= 1)
            {
                MessageBoxService.Instance.ShowError(Properties.Resources.CloseTab, Properties.Resources.LastRemainingTabCannotBeClosed);
                return;
            }
            PortalTabViewModel tab = SelectedTab;
            int index = Tabs.IndexOf(tab);
            tab.StopWatching();
            Tabs.Remove(tab);
            ThisPortal.Tabs.Value.Remove(tab.ThisTab);
            SelectedTab = Tabs[Math.Min(index, Tabs.Count - 1)];
            SaveLater();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Places and sizes the window from the model, keeps it on the desktop, follows its moves
        /// and resizes from then on, and loads the tabs; the window is shown once they have loaded.
        /// </summary>
        public void Initialize(PortalWindow window)
        {
            ThisWindow = window;
            window.Left = ThisPortal.PositionLeft.Value;
            window.Top = ThisPortal.PositionTop.Value;
            ApplySize(false);
            UpdateResizeBorder();
            WindowService.Instance.KeepOnDesktop(window);

            window.LocationChanged += Window_LocationChanged;
            window.SizeChanged += Window_SizeChanged;
            window.Deactivated += Window_Deactivated;
            window.MouseEnter += Window_MouseEnter;
            window.MouseLeave += Window_MouseLeave;

            foreach (PortalTabViewModel tab in Tabs)
            {
                tab.Load();
                tab.Watch();
            }
        }

        /// <summary>
        /// Closes the portal: asks first when prompt and PromptBeforeClosingPortal are on, removes
        /// it from PortalService.Portals, stops its folder watchers and closes the window. The
        /// portals are saved afterwards unless callerSaves.
        /// </summary>
        public void ClosePortal(bool prompt, bool callerSaves)
        {
            if (prompt && SettingsService.Instance.AppSettings.PromptBeforeClosingPortal.Value)
            {
                bool confirmed = false;
                MessageBoxService.Instance.ShowYesNo(Properties.Resources.ClosePortal, Properties.Resources.CloseThisPortalMessage, () => { confirmed = true; }, null);
                if (!confirmed)
                {
                    return;
                }
            }

            foreach (PortalTabViewModel tab in Tabs)
            {
                tab.StopWatching();
            }
            // The closing window is no longer followed (it loses focus and the mouse as it goes).
            ThisWindow.LocationChanged -= Window_LocationChanged;
            ThisWindow.SizeChanged -= Window_SizeChanged;
            ThisWindow.Deactivated -= Window_Deactivated;
            ThisWindow.MouseEnter -= Window_MouseEnter;
            ThisWindow.MouseLeave -= Window_MouseLeave;
            if (ThisWindow.Topmost && !PortalService.Instance.PeekActive)
            {
                // Brought to the top under the mouse: the other portals go back to the bottom.
                WindowService.Instance.SetKeepOnBottom(true);
            }
            _settingsWindow?.Close();
            PortalService.Instance.Portals.Remove(this);
            Close?.Invoke();
            if (!callerSaves)
            {
                PortalSaveService.Instance.SchedulePortalsSave();
            }
        }

        /// <summary>
        /// The Windows shell context menu of the items at that screen point.
        /// </summary>
        public void ShowWindowsContextMenu(IList<PortalItemViewModel> items, System.Drawing.Point point)
        {
            if (items.Count == 0)
            {
                return;
            }
            ShellContextMenu.Show(items.Select(item => item.ThisItem.FullPath).ToList(), point, ThisWindow);
        }

        /// <summary>
        /// Left button pressed on the header: drags the window unless locked; a press that does not
        /// move it expands/minimises when ClickHeaderToExpandMinimize.
        /// </summary>
        public void HeaderPressed()
        {
            double left = ThisWindow.Left;
            double top = ThisWindow.Top;
            if (!IsLocked)
            {
                DragMoveWindow?.Invoke();
            }
            if (left == ThisWindow.Left && top == ThisWindow.Top)
            {
                if (PtlSettings.ClickHeaderToExpandMinimize)
                {
                    IsMinimized = !IsMinimized;
                }
            }
            else
            {
                SnapToOtherPortals();
            }
        }

        /// <summary>
        /// Left button pressed on an empty part of the content area.
        /// </summary>
        public void ContentPressed()
        {
            if (!IsLocked && PtlSettings.AllowDragMovePortalFromContentArea)
            {
                double left = ThisWindow.Left;
                double top = ThisWindow.Top;
                DragMoveWindow?.Invoke();
                if (left != ThisWindow.Left || top != ThisWindow.Top)
                {
                    SnapToOtherPortals();
                }
            }
        }

        /// <summary>
        /// A key pressed on the items: Enter opens, F2 renames, Delete deletes and Space previews
        /// the selection. Returns whether the key was used.
        /// </summary>
        public bool ItemKeyDown(Key key)
        {
            if (SelectedItems.Count == 0)
            {
                return false;
            }
            string[] paths = SelectedItems.Select(item => item.ThisItem.FullPath).ToArray();
            switch (key)
            {
                case Key.Enter:
                    if (SelectedItems.Count == 1)
                    {
                        // Opens (or navigates into) the item as a click in the current click mode does.
                        if (PtlSettings.SingleClickToOpen)
                        {
                            SelectedItems[0].ItemSingleClickCommand.Execute();
                        }
                        else
                        {
                            SelectedItems[0].ItemDoubleClickCommand.Execute();
                        }
                    }
                    else
                    {
                        FileIOService.Instance.OpenFiles(paths, null);
                    }
                    return true;
                case Key.F2:
                    if (SelectedItems.Count == 1)
                    {
                        SelectedItems[0].RenameText = SelectedItems[0].Name;
                        SelectedItems[0].RenameActive = true;
                    }
                    return true;
                case Key.Delete:
                    FileIOService.Instance.DeleteItems(paths);
                    return true;
                case Key.Space:
                    // The integrations are listed as in Resources.FilePreviewIntegrations: None, Quicklook, Seer.
                    switch (SettingsService.Instance.AppSettings.SelectedFilePreviewIntegration.Value)
                    {
                        case 1:
                            FilePreviewIntegrations.PreviewFileInQuickLook(paths[0]);
                            return true;
                        case 2:
                            FilePreviewIntegrations.PreviewFileInSeer(paths[0]);
                            return true;
                    }
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Called by each tab once it has loaded for the first time; when all have, the portal is
        /// loaded and its window shown, unless the portal is hidden.
        /// </summary>
        internal void TabLoaded()
        {
            if (Loaded || Tabs.Any(tab => !tab.IsLoaded))
            {
                return;
            }
            Loaded = true;
            if (IsHidden)
            {
                ThisWindow.Hide();
            }
            else
            {
                ThisWindow.Show();
            }
        }

        /// <summary>
        /// Schedules a save of the portals once the app has loaded (before that, the state being
        /// set is the saved one).
        /// </summary>
        internal void SaveLater()
        {
            if (AppManagerService.Instance.AppLoaded)
            {
                PortalSaveService.Instance.SchedulePortalsSave();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Every change PtlSettings reports (this portal's own, or a shared one it re-raises) comes
        /// here; a null name means all settings changed (reset, paste, settings profile).
        /// </summary>
        private void SettingChanged(string name)
        {
            switch (name)
            {
                case null:
                    NotifyPropertyChanged(nameof(ItemWidth), nameof(ItemHeight), nameof(HeaderHeightPlusBorderThickness), nameof(ContentHeight), nameof(PortalName));
                    ApplySize(false);
                    foreach (PortalTabViewModel tab in Tabs)
                    {
                        tab.NotifyPropertyChanged(nameof(PortalTabViewModel.Title));
                        tab.Load(true);
                    }
                    break;
                case nameof(PortalWindowSettingsViewModel.IconSize):
                case nameof(PortalWindowSettingsViewModel.ShowIconOverlays):
                    NotifyPropertyChanged(nameof(ItemWidth), nameof(ItemHeight));
                    foreach (PortalTabViewModel tab in Tabs)
                    {
                        tab.Load(true);
                    }
                    break;
                case nameof(PortalWindowSettingsViewModel.ItemMargin):
                case nameof(PortalWindowSettingsViewModel.ItemMarginTop):
                case nameof(PortalWindowSettingsViewModel.ItemMarginRight):
                case nameof(PortalWindowSettingsViewModel.ItemMarginBottom):
                case nameof(PortalWindowSettingsViewModel.IconTextSpacing):
                case nameof(PortalWindowSettingsViewModel.ItemTextHeight):
                case nameof(PortalWindowSettingsViewModel.ItemWidthMultiplier):
                    NotifyPropertyChanged(nameof(ItemWidth), nameof(ItemHeight));
                    break;
                case nameof(PortalWindowSettingsViewModel.HeaderHeight):
                case nameof(PortalWindowSettingsViewModel.BorderThickness):
                case nameof(PortalWindowSettingsViewModel.HeaderDock):
                case nameof(PortalWindowSettingsViewModel.HeaderHidden):
                    NotifyPropertyChanged(nameof(HeaderHeightPlusBorderThickness), nameof(ContentHeight));
                    // A minimised portal follows its header's new size or side.
                    ApplySize(false);
                    break;
                case nameof(PortalWindowSettingsViewModel.ShowHiddenFilesAndFolders):
                case nameof(PortalWindowSettingsViewModel.ShowSystemFiles):
                    foreach (PortalTabViewModel tab in Tabs)
                    {
                        tab.Load();
                    }
                    break;
                case nameof(PortalWindowSettingsViewModel.ShowFileExtensions):
                case nameof(PortalWindowSettingsViewModel.HideLinkUrl):
                    foreach (PortalTabViewModel tab in Tabs)
                    {
                        foreach (PortalItemViewModel item in tab.Items)
                        {
                            item.NotifyPropertyChanged(nameof(PortalItemViewModel.Name));
                        }
                    }
                    break;
                case nameof(PortalWindowSettingsViewModel.UseDisplayName):
                    foreach (PortalTabViewModel tab in Tabs)
                    {
                        tab.NotifyPropertyChanged(nameof(PortalTabViewModel.Title));
                    }
                    NotifyPropertyChanged(nameof(PortalName));
                    break;
            }
        }

        /// <summary>
        /// Sizes the window for the current minimised state; animated (when animate and the portal's
        /// EnableAnimations) with ExpandMinimizeAnimationDuration seconds and ExpandMinimizeAnimationEase.
        /// </summary>
        private void ApplySize(bool animate)
        {
            bool onSide = HeaderOnSide;
            double width = IsMinimized && onSide ? HeaderHeightPlusBorderThickness : ThisPortal.Width.Value;
            double height = IsMinimized && !onSide ? HeaderHeightPlusBorderThickness : ThisPortal.Height.Value;
            int generation = ++_sizeGeneration;
            _applyingSize = true;

            ThisWindow.BeginAnimation(FrameworkElement.WidthProperty, null);
            ThisWindow.BeginAnimation(FrameworkElement.HeightProperty, null);
            if (animate && PtlSettings.EnableAnimations && PtlSettings.ExpandMinimizeAnimationDuration > 0)
            {
                // Only the side that collapses is animated.
                DependencyProperty property = onSide ? FrameworkElement.WidthProperty : FrameworkElement.HeightProperty;
                double from = onSide ? ThisWindow.ActualWidth : ThisWindow.ActualHeight;
                double to = onSide ? width : height;
                if (onSide)
                {
                    ThisWindow.Height = height;
                }
                else
                {
                    ThisWindow.Width = width;
                }

                // An empty or unknown ease name means no easing.
                Resources.AnimationEases.TryGetValue(PtlSettings.ExpandMinimizeAnimationEase ?? string.Empty, out IEasingFunction ease);
                var animation = new DoubleAnimation(from, to, TimeSpan.FromSeconds(PtlSettings.ExpandMinimizeAnimationDuration)) { EasingFunction = ease };
                animation.Completed += (s, e) =>
                {
                    // The animation is removed and the end size set as the window's own.
                    ThisWindow.BeginAnimation(property, null);
                    ThisWindow.SetValue(property, to);
                    if (generation == _sizeGeneration)
                    {
                        _applyingSize = false;
                    }
                };
                ThisWindow.BeginAnimation(property, animation);
            }
            else
            {
                ThisWindow.Width = width;
                ThisWindow.Height = height;
                _applyingSize = false;
            }
        }

        /// <summary>
        /// The window can be resized from its edges unless the portal is locked.
        /// </summary>
        private void UpdateResizeBorder()
        {
            WindowChrome.SetWindowChrome(ThisWindow, new WindowChrome
            {
                CaptionHeight = 0,
                GlassFrameThickness = new Thickness(0),
                UseAeroCaptionButtons = false,
                ResizeBorderThickness = new Thickness(IsLocked ? 0 : 6),
            });
            ThisWindow.ResizeMode = IsLocked ? ResizeMode.NoResize : ResizeMode.CanResize;
        }

        /// <summary>
        /// With AppSettings.SnapToOtherPortals, a moved portal lying within a few pixels of another
        /// visible portal's edge is moved against it.
        /// </summary>
        private void SnapToOtherPortals()
        {
            if (!SettingsService.Instance.AppSettings.SnapToOtherPortals.Value)
            {
                return;
            }
            const double distance = 10;
            double left = ThisWindow.Left;
            double top = ThisWindow.Top;
            double width = ThisWindow.ActualWidth;
            double height = ThisWindow.ActualHeight;
            foreach (PortalWindowViewModel other in PortalService.Instance.Portals)
            {
                if (other == this || !other.ThisWindow.IsVisible)
                {
                    continue;
                }
                double otherLeft = other.ThisWindow.Left;
                double otherTop = other.ThisWindow.Top;
                double otherRight = otherLeft + other.ThisWindow.ActualWidth;
                double otherBottom = otherTop + other.ThisWindow.ActualHeight;

                // Side by side only when they overlap vertically, one above the other only when
                // they overlap horizontally.
                if (top < otherBottom + distance && top + height > otherTop - distance)
                {
                    if (Math.Abs(left - otherRight) < distance)
                    {
                        left = otherRight;
                    }
                    else if (Math.Abs(left + width - otherLeft) < distance)
                    {
                        left = otherLeft - width;
                    }
                }
                if (left < otherRight + distance && left + width > otherLeft - distance)
                {
                    if (Math.Abs(top - otherBottom) < distance)
                    {
                        top = otherBottom;
                    }
                    else if (Math.Abs(top + height - otherTop) < distance)
                    {
                        top = otherTop - height;
                    }
                }
            }
            ThisWindow.Left = left;
            ThisWindow.Top = top;
        }

        /// <summary>
        /// Minimises now, or once the open item context menu has closed.
        /// </summary>
        private void MinimizeOrDefer()
        {
            if (Tabs.Any(tab => tab.Items.Any(item => item.ContextMenuOpen)))
            {
                WantsMinimize = true;
            }
            else
            {
                IsMinimized = true;
            }
        }

        private string PickImage()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp";
            return openFileDialog.ShowDialog() == true ? openFileDialog.FileName : null;
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            ThisPortal.PositionLeft.Value = ThisWindow.Left;
            ThisPortal.PositionTop.Value = ThisWindow.Top;
            SaveLater();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_applyingSize)
            {
                return;
            }
            // The collapsed side of a minimised portal is not its size.
            bool onSide = HeaderOnSide;
            if (!(IsMinimized && onSide))
            {
                ThisPortal.Width.Value = e.NewSize.Width;
            }
            if (!(IsMinimized && !onSide))
            {
                ThisPortal.Height.Value = e.NewSize.Height;
                NotifyPropertyChanged(nameof(ContentHeight));
            }
            SaveLater();
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            if (PtlSettings.AutoMinimizeWhenFocusIsLost)
            {
                MinimizeOrDefer();
            }
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            if (PtlSettings.AutoExpandMinimizeOnHover)
            {
                IsMinimized = false;
            }
            if (SettingsService.Instance.AppSettings.BringPortalToTopOnMouseOver.Value && !PortalService.Instance.PeekActive)
            {
                // Keep-on-bottom would send the window straight back down.
                WindowService.Instance.SetKeepOnBottom(false);
                ThisWindow.Topmost = true;
            }
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            if (PtlSettings.AutoExpandMinimizeOnHover)
            {
                MinimizeOrDefer();
            }
            if (SettingsService.Instance.AppSettings.BringPortalToTopOnMouseOver.Value && !PortalService.Instance.PeekActive)
            {
                ThisWindow.Topmost = false;
                WindowService.Instance.SetKeepOnBottom(true);
                WindowService.Instance.MoveToBottom(ThisWindow);
            }
        }

        #endregion
    }
}

#region

using Portals.Model;
using Portals.Model.Enum;
using System.Collections.Generic;

#endregion

namespace Portals.Utils.LegacyImporter;

/// <summary>
///     A class dedicated to converting older files into the new format.
/// </summary>
internal static class Converter
{
    #region Public Methods

    /// <summary>
    ///     Converts the old GlobalSettings and License into the new AppSettings.
    /// </summary>
    /// <param name="globalSettings">
    ///     The PortalsMVVM.GlobalSettings to convert.
    /// </param>
    /// <param name="licenseToUpdate">
    ///     The new style license that will be changed to match the license key and whether or not the license
    ///     key was already acquired or not.
    /// </param>
    /// <returns>
    ///     The new style AppSettings.
    /// </returns>
    public static AppSettings OldStyleAppSettingsToNewStyle(PortalsMVVM.GlobalSettings globalSettings,
                                                            License licenseToUpdate)
    {
        AppSettings newAppSettings = new AppSettings();
        newAppSettings.AutoUpdate.Value = globalSettings.AutoUpdate;
        newAppSettings.RemindAt.Value = globalSettings.RemindAt;
        newAppSettings.DefaultFolderPickerFolder.Value = globalSettings.NewPortalLocation;
        newAppSettings.LaunchOnStartup.Value = globalSettings.LaunchOnStartup;
        newAppSettings.PromptBeforeClosingPortal.Value = globalSettings.PromptBeforeClosingPortal;
        newAppSettings.ShiftDeleteToSkipRecycleBin.Value = globalSettings.ShiftDeleteToSkipRecycleBin;

        newAppSettings.PortalSettings =
            OldStylePortalSettingsToNewStyle(globalSettings.DefaultPortalSettings, globalSettings);

        // The license object is updated in place as a side effect; the caller's instance ends up
        // holding the old key and licensed flag.
        licenseToUpdate.LicenseKey = globalSettings.LicenseKey;
        licenseToUpdate.IsLicensed = globalSettings.IsLicensed;

        return newAppSettings;
    }

    /// <summary>
    ///     Converts the old Portal style into the new. The key difference is the idea of a tab in the new
    ///     version, whereas the old version has each tab being a separate "Portal".
    /// </summary>
    /// <param name="oldPortal">
    ///     The PortalsMVVM.Model.Portal to convert.
    /// </param>
    /// <param name="globalSettings">
    ///     The GlobalSettings to use to fill in the missing settings.
    /// </param>
    /// <returns>
    ///     The new styled Portal.
    /// </returns>
    public static Portal OldStylePortalToNewStyle(PortalsMVVM.Model.Portal oldPortal,
                                                  PortalsMVVM.GlobalSettings globalSettings)
    {
        // An old portal becomes a portal with exactly one tab, so index 0 below always exists.
        Portal newPortal = new Portal(new List<PortalTab> { new PortalTab(oldPortal.PortalPath) });
        newPortal.PortalPath.Value = oldPortal.PortalPath;
        newPortal.Tabs.Value[0].CustomSortOrderEnabled.Value = oldPortal.CustomSortOrderEnabled;
        newPortal.IsLocked.Value = oldPortal.IsLocked;
        newPortal.Width.Value = oldPortal.Width;
        newPortal.Height.Value = oldPortal.Height;
        // The old format stored visibility and the new one stores hidden, so the flag is inverted.
        newPortal.IsHidden.Value = !oldPortal.IsVisible;
        newPortal.Tabs.Value[0].SortType.Value = OldStylePortalSortTypeToNewStyle(oldPortal.SortType);
        newPortal.IsMinimized.Value = oldPortal.IsMinimized;
        newPortal.PositionTop.Value = oldPortal.PositionTop;
        newPortal.PositionLeft.Value = oldPortal.PositionLeft;

        List<PortalItem> customSortOrder = new List<PortalItem>();
        // A null CustomSortOrder on the old portal throws here.
        foreach (PortalsMVVM.Model.PortalItem portalItem in oldPortal.CustomSortOrder)
        {
            customSortOrder.Add(OldStylePortalItemToNewStyle(portalItem));
        }

        newPortal.Tabs.Value[0].CustomSortOrder.Value = customSortOrder;

        // Settings are built from the old portal's own settings, with the global values filled in;
        // the header values are set on top afterward.
        newPortal.Settings = OldStylePortalSettingsToNewStyle(oldPortal.CustomSettings, globalSettings);

        newPortal.Settings.HeaderDock.Value = oldPortal.TitlebarPosition;
        newPortal.Settings.HeaderHidden.Value = oldPortal.TitleBarHidden;

        // One old flag marks all of these settings overridden together; when it is false they keep
        // their defaults, and the fallback value is used instead.
        if (oldPortal.SettingsOverridden)
        {
            newPortal.Settings.IconSize.IsOverridden = true;
            newPortal.Settings.HeaderBackgroundColor.IsOverridden = true;
            newPortal.Settings.HeaderForegroundColor.IsOverridden = true;
            newPortal.Settings.ContentBackgroundColor.IsOverridden = true;
            newPortal.Settings.ContentForegroundColor.IsOverridden = true;
            newPortal.Settings.ShowFileExtensions.IsOverridden = true;
            newPortal.Settings.HideLinkUrl.IsOverridden = true;
            newPortal.Settings.CornerRadius.IsOverridden = true;
            newPortal.Settings.BorderThickness.IsOverridden = true;
            newPortal.Settings.BorderColor.IsOverridden = true;
            newPortal.Settings.CenterTitle.IsOverridden = true;
        }

        return newPortal;
    }

    /// <summary>
    ///     Converts the old style PortalSettings into a new style Settings.
    /// </summary>
    /// <param name="oldSettings">
    ///     The PortalsMVVM.Model.DefaultPortalSettings to convert or <see langword="null"/> if the settings use the
    ///     global settings.
    /// </param>
    /// <param name="globalSettings">
    ///     The global settings to use as a backup or <see langword="null"/> if there none available.
    /// </param>
    /// <returns>
    ///     The new style setting.
    /// </returns>
    public static Settings OldStylePortalSettingsToNewStyle(PortalsMVVM.Model.DefaultPortalSettings oldSettings,
                                                            PortalsMVVM.GlobalSettings globalSettings)
    {
        Settings newSettings = new Settings();

        // Null old settings leave these values at their defaults from the new Settings
        // constructor.
        if (oldSettings != null)
        {
            newSettings.IconSize.Value = oldSettings.IconSize;
            newSettings.HeaderBackgroundColor.Value = oldSettings.TitleBarColor;
            newSettings.HeaderForegroundColor.Value = oldSettings.TitleBarForegroundColor;
            newSettings.ContentBackgroundColor.Value = oldSettings.ContentAreaColor;
            newSettings.ContentForegroundColor.Value = oldSettings.ContentAreaForegroundColor;
            newSettings.ShowFileExtensions.Value = oldSettings.ShowFileExtensions;
            newSettings.HideLinkUrl.Value = oldSettings.HideLinkUrl;
            newSettings.CornerRadius.Value = oldSettings.CornerRadius;
            newSettings.BorderThickness.Value = oldSettings.BorderThickness;
            newSettings.BorderColor.Value = oldSettings.BorderColor;
            newSettings.CenterTitle.Value = oldSettings.CenterTitle;
        }

        // Behaviour and font values come only from the global settings, so every converted portal
        // gets the same values for them.
        if (globalSettings != null)
        {
            newSettings.AllowDragMovePortalFromContentArea.Value =
                globalSettings.AllowDragMovePortalFromContentArea;
            newSettings.AutoExpandMinimizeOnHover.Value = globalSettings.AutoExpandMinimizeOnHover;
            newSettings.AutoMinimizeWhenFocusIsLost.Value = globalSettings.AutoMinimizeWhenFocusIsLost;
            newSettings.ClickHeaderToExpandMinimize.Value = globalSettings.ClickTitleBarToExpandMinimize;
            newSettings.ContentFont.Value = globalSettings.ContentAreaFont;
            newSettings.ContentFontSize.Value = globalSettings.ContentAreaTextSize;
            newSettings.ContentFontStyle.Value = new FontSettings(globalSettings.ContentAreaFontFace.Weight,
                                                                  globalSettings.ContentAreaFontFace.Style,
                                                                  globalSettings.ContentAreaFontFace.Stretch);
            newSettings.ContentTextDropShadowEffect.Value = globalSettings.ContentAreaDropShadowEffect;
            newSettings.EnableAnimations.Value = globalSettings.EnableAnimations;
            newSettings.ExpandMinimizeAnimationDuration.Value = globalSettings.ExpandMinimizeAnimationDuration;
            newSettings.ExpandMinimizeAnimationEase.Value = globalSettings.ExpandMinimizeAnimationEase;
            newSettings.HeaderFont.Value = globalSettings.TitleBarFont;
            newSettings.HeaderFontSize.Value = globalSettings.TitleBarTextSize;
            newSettings.HeaderFontStyle.Value = new FontSettings(globalSettings.TitleBarFontFace.Weight,
                                                                 globalSettings.TitleBarFontFace.Style,
                                                                 globalSettings.TitleBarFontFace.Stretch);
            newSettings.HeaderTextDropShadowEffect.Value = globalSettings.TitleBarDropShadowEffect;
            newSettings.HeaderHeight.Value = globalSettings.TitleBarHeight;
            newSettings.HidePortalNameOnHeader.Value = globalSettings.HidePortalNameOnTitleBar;
            newSettings.HideScrollBarOnPortals.Value = globalSettings.HideScrollBarOnPortals;
            newSettings.ShowCustomizationMenuOnHeader.Value = globalSettings.ShowCustomizationMenuOnTitleBar;
            newSettings.ShowExpandMinimizeButtonOnHeader.Value = globalSettings.ShowExpandMinimizeButtonOnTitleBar;
            newSettings.ShowLockUnlockOnHeader.Value = globalSettings.ShowLockUnlockOnTitleBar;
            newSettings.ShowMenuIconOnHeader.Value = globalSettings.ShowMenuIconOnTitleBar;
            newSettings.ShowFullFileNameOnSelection.Value = globalSettings.ShowFullFileNameOnSelection;
            newSettings.ShowHiddenFilesAndFolders.Value = globalSettings.ShowHiddenFilesAndFolders;
            newSettings.ShowHiddenFilesTransparent.Value = globalSettings.ShowHiddenFilesTransparent;
        }

        return newSettings;
    }

    /// <summary>
    ///     Converts the old style PortalItem into a new one.
    /// </summary>
    /// <param name="oldPortalItem">The PortalsMVVM.Model.PortalItem to convert.</param>
    /// <returns>The new style PortalItem.</returns>
    public static PortalItem OldStylePortalItemToNewStyle(PortalsMVVM.Model.PortalItem oldPortalItem)
    {
        // Every converted item gets false for the third constructor argument.
        return new PortalItem(oldPortalItem.FullPath, oldPortalItem.IsDirectory, false);
    }

    /// <summary>
    ///     Converts the old style PortalSortType into the new.
    /// </summary>
    /// <param name="portalSortType">The PortalsMVVM.Model.PortalSortType type to convert.</param>
    /// <returns>The Portals.Model.Enum.PortalSortType type.</returns>
    public static PortalSortType OldStylePortalSortTypeToNewStyle(PortalsMVVM.Model.PortalSortType portalSortType)
    {
        // Any sort type without a match here falls back to Name, so the conversion never throws.
        return portalSortType switch
               {
                   PortalsMVVM.Model.PortalSortType.Name => PortalSortType.Name,
                   PortalsMVVM.Model.PortalSortType.Type => PortalSortType.Type,
                   PortalsMVVM.Model.PortalSortType.FileSize => PortalSortType.FileSize,
                   PortalsMVVM.Model.PortalSortType.CreationDate => PortalSortType.CreationDate,
                   PortalsMVVM.Model.PortalSortType.LastModifiedDate => PortalSortType.LastModifiedDate,
                   _ => PortalSortType.Name,
               };
    }

    #endregion
}

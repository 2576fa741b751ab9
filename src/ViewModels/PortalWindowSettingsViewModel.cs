/*
 * Exposes every portal window setting as a bindable property that edits either one portal's own
 * settings (scoped) or the app-wide defaults held by SettingsService (unscoped). Each value
 * property goes through GetValue and SetValue, which pick the store from IsScoped. Each
 * ...Overridden property flips the IsOverridden flag of one setting or a group of settings and
 * raises the affected values. On the app-wide path, SetValue also notifies every portal in
 * PortalService, its tabs' items and its derived size properties, using two static name maps.
 * Three lazily built commands reset, copy and paste whole Settings objects through a clipboard
 * shared on PortalService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Portals.Model;
using Portals.Services.ProvidedServices;
using Portals.Utils;
using Prism.Commands;

namespace Portals.ViewModels;

/// <summary>
/// Holds no setting values itself. Every property reads and writes Setting&lt;T&gt; objects owned
/// by a Portal or by the app-wide settings, so all instances that point at the same objects see
/// each other's writes. Every notification raised here passes through the override below, so it
/// also reaches the optional callback.
/// </summary>
public sealed class PortalWindowSettingsViewModel : Bindable
{
    /// <summary>
    /// Maps an app-wide setting name to the item properties that must be re-raised on every item of
    /// every tab of every portal. Both entries name Name, so bindings to an item's Name are re-read
    /// after either setting changes. Keys are compared case-sensitively with the CallerMemberName
    /// string SetValue receives. Renaming one of these properties without renaming its key stops
    /// the item refresh without any error.
    /// </summary>
    private static readonly Dictionary<string, string[]> ItemNotificationMap = new()
    {
        ["ShowFileExtensions"] = ["Name"],
        ["HideLinkUrl"] = ["Name"],
    };

    /// <summary>
    /// Maps an app-wide setting name to the window properties that must be re-raised on each
    /// portal. For example, setting IconSize app-wide finds ["ItemWidth", "ItemHeight"] and passes
    /// that array to NotifyPropertyChanged on every portal. Setting HeaderHidden raises only
    /// ContentHeight. Names that are not keys here, such as CornerRadius or ContentAreaMargin,
    /// raise nothing at window level. Keys follow the same case-sensitive rule as
    /// ItemNotificationMap.
    /// </summary>
    private static readonly Dictionary<string, string[]> WindowNotificationMap = new()
    {
        ["ItemTextHeight"] = ["ItemWidth", "ItemHeight"],
        ["ItemWidthMultiplier"] = ["ItemWidth", "ItemHeight"],
        ["ItemMargin"] = ["ItemWidth", "ItemHeight"],
        ["ItemMarginTop"] = ["ItemWidth", "ItemHeight"],
        ["ItemMarginRight"] = ["ItemWidth", "ItemHeight"],
        ["ItemMarginBottom"] = ["ItemWidth", "ItemHeight"],
        ["IconSize"] = ["ItemWidth", "ItemHeight"],
        ["IconTextSpacing"] = ["ItemWidth", "ItemHeight"],
        ["HeaderHeight"] = ["HeaderHeightPlusBorderThickness", "ContentHeight"],
        ["BorderThickness"] = ["HeaderHeightPlusBorderThickness", "ContentHeight"],
        ["HeaderDock"] = ["ContentHeight", "HeaderHeightPlusBorderThickness"],
        ["HeaderHidden"] = ["ContentHeight"],
    };

    /// <summary>
    /// Backing fields for the three commands. Each stays null until its public property is first
    /// read, and from then on holds that one instance for the life of this view model.
    /// </summary>
    private DelegateCommand _resetAllSettingsCommand;
    private DelegateCommand _copySettingsCommand;
    private DelegateCommand _pasteSettingsCommand;

    /// <summary>
    /// True when this instance edits one portal's own settings, false when it edits the app-wide
    /// defaults. It is set only in the constructor and read on every get and set to choose the
    /// store.
    /// </summary>
    private bool IsScoped { get; set; }
    /// <summary>
    /// The portal whose Settings supply the scoped Setting&lt;T&gt; objects. It may be null. Every
    /// value property reads Portal?.Settings, so a null portal yields a null scoped argument, and
    /// every Overridden property reports false and ignores writes.
    /// </summary>
    private Portal Portal { get; set; }
    /// <summary>
    /// Optional listener that receives the same PropertyChangedEventArgs as the normal change path;
    /// null means there is no extra listener.
    /// </summary>
    private Action<PropertyChangedEventArgs> PropertyChangedCallback { get; set; }

    /// <summary>
    /// The portal and callback default to null, so the app-wide editor can be built from the flag
    /// alone, e.g. new PortalWindowSettingsViewModel(false). A scoped instance needs a portal for
    /// its Overridden properties to do anything. The copy and paste commands read Portal.Settings
    /// in either mode.
    /// </summary>
    public PortalWindowSettingsViewModel(bool scoped, Portal portal = null,
        Action<PropertyChangedEventArgs> propertyChangedCallback = null)
    {
        Portal = portal;
        IsScoped = scoped;
        PropertyChangedCallback = propertyChangedCallback;
    }

    /// <summary>
    /// Returns the effective value. In scoped mode, both the portal's setting and the app-wide
    /// setting are handed to GetSettingValue, which makes the choice between them. In unscoped
    /// mode, the app-wide Value is returned directly, and the scoped argument, which may be null,
    /// is not touched.
    /// </summary>
    private T GetValue<T>(Setting<T> scopedSetting, Setting<T> unscopedSetting)
    {
        return IsScoped ? GetSettingValue(scopedSetting, unscopedSetting) : unscopedSetting.Value;
    }

    /// <summary>
    /// Writes a value to the store that IsScoped selects. The compiler fills propertyName with the
    /// calling property's name, e.g. "IconSize" from the IconSize setter or "HeaderFontObject" from
    /// that wrapper's setter. That exact string is what UpdateSetting and both maps receive.
    /// </summary>
    private void SetValue<T>(Setting<T> scopedSetting, Setting<T> unscopedSetting, T value,
        [CallerMemberName] string propertyName = null)
    {
        // Scoped path: only this portal's setting is updated through UpdateSetting. No other
        // portal is notified, and neither map is consulted on this branch.
        if (IsScoped)
            UpdateSetting(scopedSetting, value, propertyName);
        else
        {
            // App-wide path: the shared default is updated before the loop, so listeners reacting
            // to the notifications below already read the new value.
            UpdateSetting(unscopedSetting, value, propertyName);
            // Every portal in PortalService is notified, including portals that override this
            // setting. Which value each one then shows depends on its own reading of the setting,
            // not on this loop.
            foreach (var portal in PortalService.Instance.Portals)
            {
                // Raises the same property name on the portal's PtlSettings object, so bindings on
                // that object re-read the value.
                portal.PtlSettings.OnPropertyChanged(propertyName);
                // Only names that are keys in ItemNotificationMap trigger the item walk, which
                // visits every item in every tab. For all other settings the nested loops are
                // skipped.
                if (ItemNotificationMap.TryGetValue(propertyName, out var itemNotified))
                {
                    foreach (var tab in portal.Tabs)
                    {
                        foreach (var item in tab.Items)
                        {
                            // Passes the mapped array as a whole, e.g. ["Name"] when
                            // ShowFileExtensions or HideLinkUrl changes.
                            item.NotifyPropertyChanged(itemNotified);
                        }
                    }
                }

                // Window-level derived properties. For example, BorderThickness maps to
                // HeaderHeightPlusBorderThickness and ContentHeight, so both are raised on each
                // portal.
                if (WindowNotificationMap.TryGetValue(propertyName, out var windowNotified))
                    portal.NotifyPropertyChanged(windowNotified);
            }
        }
    }

    /// <summary>
    /// Convenience overload used by the Overridden setters. It funnels into the override below, so
    /// the callback fires for these notifications too.
    /// </summary>
    private void OnPropertyChanged(string propertyName)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Sends every notification raised through this method both down the normal PropertyChanged
    /// path and to the optional callback.
    /// </summary>
    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        base.OnPropertyChanged(args);
        // Runs after base.OnPropertyChanged returns. The null-conditional call makes a missing
        // callback a no-op.
        PropertyChangedCallback?.Invoke(args);
    }

    /// <summary>
    /// Value pattern used by every setting property below. The getter passes the portal's setting
    /// (null when Portal is null) and the app-wide setting to GetValue, and the setter passes the
    /// same pair plus the new value to SetValue. A new setting needs members with the same name on
    /// both Portal.Settings and PortalSettings.
    /// </summary>
    public bool CenterTitle
    {
        get => 
            GetValue(Portal?.Settings.CenterTitle,
                SettingsService.Instance.AppSettings.PortalSettings.CenterTitle);

        set => 
            SetValue(Portal?.Settings.CenterTitle,
                SettingsService.Instance.AppSettings.PortalSettings.CenterTitle, value);
    }

    /// <summary>
    /// Override-flag pattern repeated for most settings: false unless the instance is scoped and
    /// has a portal, otherwise the portal setting's own IsOverridden flag.
    /// </summary>
    public bool CenterTitleOverridden
    {
        // The && chain short-circuits, so Portal.Settings is never read for an unscoped or
        // portal-less instance.
        get => IsScoped && Portal != null && Portal.Settings.CenterTitle.IsOverridden;

        set
        {
            // Unscoped or portal-less instances have no per-portal flag to change, so the write is
            // dropped and nothing is raised.
            if (!(IsScoped && Portal != null)) return;
            // The flag is written before both notifications, so listeners that re-read CenterTitle
            // through GetValue already see the new flag.
            Portal.Settings.CenterTitle.IsOverridden = value;
            OnPropertyChanged(nameof(CenterTitleOverridden));
            // The value is re-raised because the effective value GetValue reports can change when
            // only the flag flips, even though no value was written.
            OnPropertyChanged(nameof(CenterTitle));
        }
    }

    /// <summary>
    /// IconSize is an int, while the other sizes here are doubles. It is a WindowNotificationMap
    /// key, so an app-wide change also raises ItemWidth and ItemHeight on every portal.
    /// </summary>
    public int IconSize
    {
        get => GetValue(Portal?.Settings.IconSize,
            SettingsService.Instance.AppSettings.PortalSettings.IconSize);

        set => SetValue(Portal?.Settings.IconSize,
            SettingsService.Instance.AppSettings.PortalSettings.IconSize, value);
    }
    
    /// <summary>
    /// Flipping this flag raises only on this view model. The ItemWidth and ItemHeight refresh from
    /// WindowNotificationMap happens only on SetValue's app-wide path.
    /// </summary>
    public bool IconSizeOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.IconSize.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.IconSize.IsOverridden = value;
            OnPropertyChanged(nameof(IconSizeOverridden));
            OnPropertyChanged(nameof(IconSize));
        }
    }

    /// <summary>
    /// Colors are strings in both stores. This property does no parsing or checking of its own and
    /// passes the text to SetValue unchanged.
    /// </summary>
    public string HeaderBackgroundColor
    {
        get => GetValue(Portal?.Settings.HeaderBackgroundColor,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundColor);

        set => SetValue(Portal?.Settings.HeaderBackgroundColor,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundColor, value);
    }
    
    /// <summary>
    /// Each of the four header and content colors has its own flag, so overriding the header
    /// background leaves the other three inherited.
    /// </summary>
    public bool HeaderBackgroundColorOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HeaderBackgroundColor.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.HeaderBackgroundColor.IsOverridden = value;
            OnPropertyChanged(nameof(HeaderBackgroundColorOverridden));
            OnPropertyChanged(nameof(HeaderBackgroundColor));
        }
    }

    public string HeaderForegroundColor
    {
        get => GetValue(Portal?.Settings.HeaderForegroundColor,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderForegroundColor);

        set => SetValue(Portal?.Settings.HeaderForegroundColor,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderForegroundColor, value);
    }
    
    public bool HeaderForegroundColorOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HeaderForegroundColor.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.HeaderForegroundColor.IsOverridden = value;
            OnPropertyChanged(nameof(HeaderForegroundColorOverridden));
            OnPropertyChanged(nameof(HeaderForegroundColor));
        }
    }
    
    public string ContentBackgroundColor
    {
        get => GetValue(Portal?.Settings.ContentBackgroundColor,
                SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundColor);

        set => SetValue(Portal?.Settings.ContentBackgroundColor,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundColor, value);
    }

    public bool ContentBackgroundColorOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ContentBackgroundColor.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ContentBackgroundColor.IsOverridden = value;
            OnPropertyChanged(nameof(ContentBackgroundColorOverridden));
            OnPropertyChanged(nameof(ContentBackgroundColor));
        }
    }

    public string ContentForegroundColor
    {
        get => GetValue(Portal?.Settings.ContentForegroundColor,
                SettingsService.Instance.AppSettings.PortalSettings.ContentForegroundColor);

        set => SetValue(Portal?.Settings.ContentForegroundColor,
            SettingsService.Instance.AppSettings.PortalSettings.ContentForegroundColor, value);
    }
    
    public bool ContentForegroundColorOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ContentForegroundColor.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ContentForegroundColor.IsOverridden = value;
            OnPropertyChanged(nameof(ContentForegroundColorOverridden));
            OnPropertyChanged(nameof(ContentForegroundColor));
        }
    }

    /// <summary>
    /// ShowFileExtensions is one of the two ItemNotificationMap keys, so an app-wide change makes
    /// every item of every portal re-raise Name. A scoped change reaches no item.
    /// </summary>
    public bool ShowFileExtensions
    {
        get => GetValue(Portal?.Settings.ShowFileExtensions,
            SettingsService.Instance.AppSettings.PortalSettings.ShowFileExtensions);

        set => SetValue(Portal?.Settings.ShowFileExtensions,
            SettingsService.Instance.AppSettings.PortalSettings.ShowFileExtensions, value);
    }
    
    /// <summary>
    /// One toggle governs two settings: ShowFileExtensions and HideLinkUrl are overridden or
    /// inherited together.
    /// </summary>
    public bool ShowFileExtensionsOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowFileExtensions.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            var overridden = value;
            Portal.Settings.ShowFileExtensions.IsOverridden = overridden;
            Portal.Settings.HideLinkUrl.IsOverridden = overridden;
            OnPropertyChanged(nameof(ShowFileExtensionsOverridden));
            OnPropertyChanged(nameof(ShowFileExtensions));
            // HideLinkUrl is re-raised too, because its flag changed along with this one.
            OnPropertyChanged(nameof(HideLinkUrl));
        }
    }

    /// <summary>
    /// Has no Overridden property of its own; its flag is set only through
    /// ShowFileExtensionsOverridden. It is also an ItemNotificationMap key, so an app-wide change
    /// re-raises Name on every item.
    /// </summary>
    public bool HideLinkUrl
    {
        get => GetValue(Portal?.Settings.HideLinkUrl,
            SettingsService.Instance.AppSettings.PortalSettings.HideLinkUrl);

        set => SetValue(Portal?.Settings.HideLinkUrl,
            SettingsService.Instance.AppSettings.PortalSettings.HideLinkUrl, value);
    }

    /// <summary>
    /// Stored as a double. It is not a WindowNotificationMap key, so an app-wide change refreshes
    /// only each portal's PtlSettings.
    /// </summary>
    public double CornerRadius
    {
        get => GetValue(Portal?.Settings.CornerRadius,
                SettingsService.Instance.AppSettings.PortalSettings.CornerRadius);

        set => SetValue(Portal?.Settings.CornerRadius,
            SettingsService.Instance.AppSettings.PortalSettings.CornerRadius, value);
    }
    
    public bool CornerRadiusOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.CornerRadius.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.CornerRadius.IsOverridden = value;
            OnPropertyChanged(nameof(CornerRadiusOverridden));
            OnPropertyChanged(nameof(CornerRadius));
        }
    }

    /// <summary>
    /// A WindowNotificationMap key. An app-wide change, say from 1 to 2, raises
    /// HeaderHeightPlusBorderThickness and ContentHeight on every portal so their computed sizes
    /// are re-read.
    /// </summary>
    public double BorderThickness
    {
        get => GetValue(Portal?.Settings.BorderThickness,
                SettingsService.Instance.AppSettings.PortalSettings.BorderThickness);

        set => SetValue(Portal?.Settings.BorderThickness,
            SettingsService.Instance.AppSettings.PortalSettings.BorderThickness, value);
    }
    
    /// <summary>
    /// Those two derived properties are not raised when only this flag flips; they are refreshed on
    /// the app-wide SetValue path.
    /// </summary>
    public bool BorderThicknessOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.BorderThickness.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.BorderThickness.IsOverridden = value;
            OnPropertyChanged(nameof(BorderThicknessOverridden));
            OnPropertyChanged(nameof(BorderThickness));
        }
    }

    public string BorderColor
    {
        get => GetValue(Portal?.Settings.BorderColor,
                SettingsService.Instance.AppSettings.PortalSettings.BorderColor);

        set => SetValue(Portal?.Settings.BorderColor,
            SettingsService.Instance.AppSettings.PortalSettings.BorderColor, value);
    }
    
    public bool BorderColorOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.BorderColor.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.BorderColor.IsOverridden = value;
            OnPropertyChanged(nameof(BorderColorOverridden));
            OnPropertyChanged(nameof(BorderColor));
        }
    }
    
    /// <summary>
    /// First member of the header-image group. Its Overridden flag below also covers path, stretch,
    /// tile mode and both tile sizes.
    /// </summary>
    public bool UseImageAsHeaderBackground
    {
        get => GetValue(Portal?.Settings.UseImageAsHeaderBackground,
                SettingsService.Instance.AppSettings.PortalSettings.UseImageAsHeaderBackground);

        set => SetValue(Portal?.Settings.UseImageAsHeaderBackground,
            SettingsService.Instance.AppSettings.PortalSettings.UseImageAsHeaderBackground, value);
    }

    /// <summary>
    /// Uses the WPF Stretch enum. It has no flag of its own and follows
    /// UseImageAsHeaderBackgroundOverridden.
    /// </summary>
    public Stretch HeaderBackgroundImageStretch
    {
        get => GetValue(Portal?.Settings.HeaderBackgroundImageStretch,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImageStretch);

        set => SetValue(Portal?.Settings.HeaderBackgroundImageStretch,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImageStretch, value);
    }

    /// <summary>
    /// The image path is text. This property passes it through unchanged and neither checks nor
    /// loads the file.
    /// </summary>
    public string HeaderBackgroundImagePath
    {
        get => GetValue(Portal?.Settings.HeaderBackgroundImagePath,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImagePath);

        set => SetValue(Portal?.Settings.HeaderBackgroundImagePath,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImagePath, value);
    }

    /// <summary>
    /// Overrides the whole header-image group as one unit. Six settings get the same flag, then
    /// seven names are raised: this flag plus the six values.
    /// </summary>
    public bool UseImageAsHeaderBackgroundOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.UseImageAsHeaderBackground.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            var overridden = value;
            Portal.Settings.UseImageAsHeaderBackground.IsOverridden = overridden;
            // Tile mode, both tile sizes, path and stretch have no flags of their own, so they are
            // switched here in step with the main setting.
            Portal.Settings.HeaderBackgroundImageTileMode.IsOverridden = overridden;
            Portal.Settings.HeaderBackgroundImageTileSizeX.IsOverridden = overridden;
            Portal.Settings.HeaderBackgroundImageTileSizeY.IsOverridden = overridden;
            Portal.Settings.HeaderBackgroundImagePath.IsOverridden = overridden;
            Portal.Settings.HeaderBackgroundImageStretch.IsOverridden = overridden;
            OnPropertyChanged(nameof(UseImageAsHeaderBackgroundOverridden));
            OnPropertyChanged(nameof(UseImageAsHeaderBackground));
            OnPropertyChanged(nameof(HeaderBackgroundImageTileMode));
            OnPropertyChanged(nameof(HeaderBackgroundImageTileSizeX));
            OnPropertyChanged(nameof(HeaderBackgroundImageTileSizeY));
            OnPropertyChanged(nameof(HeaderBackgroundImageStretch));
            OnPropertyChanged(nameof(HeaderBackgroundImagePath));
        }
    }
    
    /// <summary>
    /// The content-image group mirrors the header-image group, with its own six settings and one
    /// shared flag.
    /// </summary>
    public bool UseImageAsContentBackground
    {
        get => GetValue(Portal?.Settings.UseImageAsContentBackground,
                SettingsService.Instance.AppSettings.PortalSettings.UseImageAsContentBackground);

        set => SetValue(Portal?.Settings.UseImageAsContentBackground,
            SettingsService.Instance.AppSettings.PortalSettings.UseImageAsContentBackground, value);
    }

    public Stretch ContentBackgroundImageStretch
    {
        get => GetValue(Portal?.Settings.ContentBackgroundImageStretch,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImageStretch);

        set => SetValue(Portal?.Settings.ContentBackgroundImageStretch,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImageStretch, value);
    }

    public string ContentBackgroundImagePath
    {
        get => GetValue(Portal?.Settings.ContentBackgroundImagePath,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImagePath);

        set => SetValue(Portal?.Settings.ContentBackgroundImagePath,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImagePath, value);
    }

    /// <summary>
    /// Follows the same six-settings, one-flag rule as the header group. The header and content
    /// groups are independent, so overriding one leaves the other inherited.
    /// </summary>
    public bool UseImageAsContentBackgroundOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.UseImageAsContentBackground.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            var overridden = value;
            Portal.Settings.UseImageAsContentBackground.IsOverridden = overridden;
            Portal.Settings.ContentBackgroundImageTileMode.IsOverridden = overridden;
            Portal.Settings.ContentBackgroundImageTileSizeX.IsOverridden = overridden;
            Portal.Settings.ContentBackgroundImageTileSizeY.IsOverridden = overridden;
            Portal.Settings.ContentBackgroundImagePath.IsOverridden = overridden;
            Portal.Settings.ContentBackgroundImageStretch.IsOverridden = overridden;
            OnPropertyChanged(nameof(UseImageAsContentBackgroundOverridden));
            OnPropertyChanged(nameof(UseImageAsContentBackground));
            OnPropertyChanged(nameof(ContentBackgroundImageTileMode));
            OnPropertyChanged(nameof(ContentBackgroundImageTileSizeX));
            OnPropertyChanged(nameof(ContentBackgroundImageTileSizeY));
            OnPropertyChanged(nameof(ContentBackgroundImageStretch));
            OnPropertyChanged(nameof(ContentBackgroundImagePath));
        }
    }

    /// <summary>
    /// Uses the WPF TileMode enum. It has no flag of its own and follows
    /// UseImageAsHeaderBackgroundOverridden.
    /// </summary>
    public TileMode HeaderBackgroundImageTileMode
    {
        get => GetValue(Portal?.Settings.HeaderBackgroundImageTileMode,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImageTileMode);

        set => SetValue(Portal?.Settings.HeaderBackgroundImageTileMode,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImageTileMode, value);
    }
    
    /// <summary>
    /// Tile width and height are separate doubles, and the header-image group flag covers both.
    /// </summary>
    public double HeaderBackgroundImageTileSizeX
    {
        get => GetValue(Portal?.Settings.HeaderBackgroundImageTileSizeX,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImageTileSizeX);

        set => SetValue(Portal?.Settings.HeaderBackgroundImageTileSizeX,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImageTileSizeX, value);
    }
    
    public double HeaderBackgroundImageTileSizeY
    {
        get => GetValue(Portal?.Settings.HeaderBackgroundImageTileSizeY,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImageTileSizeY);

        set => SetValue(Portal?.Settings.HeaderBackgroundImageTileSizeY,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderBackgroundImageTileSizeY, value);
    }

    /// <summary>
    /// The content tile mode and both content tile sizes follow
    /// UseImageAsContentBackgroundOverridden, not a flag of their own.
    /// </summary>
    public TileMode ContentBackgroundImageTileMode
    {
        get => GetValue(Portal?.Settings.ContentBackgroundImageTileMode,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImageTileMode);

        set => SetValue(Portal?.Settings.ContentBackgroundImageTileMode,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImageTileMode, value);
    }
    
    public double ContentBackgroundImageTileSizeX
    {
        get => GetValue(Portal?.Settings.ContentBackgroundImageTileSizeX,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImageTileSizeX);

        set => SetValue(Portal?.Settings.ContentBackgroundImageTileSizeX,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImageTileSizeX, value);
    }
    
    public double ContentBackgroundImageTileSizeY
    {
        get => GetValue(Portal?.Settings.ContentBackgroundImageTileSizeY,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImageTileSizeY);

        set => SetValue(Portal?.Settings.ContentBackgroundImageTileSizeY,
            SettingsService.Instance.AppSettings.PortalSettings.ContentBackgroundImageTileSizeY, value);
    }

    /// <summary>
    /// The block-bodied setter behaves like the expression-bodied ones. The size has no flag of its
    /// own; it is overridden together with HeaderFont and HeaderFontStyle through
    /// HeaderFontOverridden.
    /// </summary>
    public double HeaderFontSize
    {
        get => GetValue(Portal?.Settings.HeaderFontSize,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderFontSize);

        set
        {
            SetValue(Portal?.Settings.HeaderFontSize,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderFontSize, value);
        }
    }
    
    /// <summary>
    /// Has no flag of its own; it is overridden together with ContentFont and ContentFontStyle
    /// through ContentFontOverridden.
    /// </summary>
    public double ContentFontSize
    {
        get => GetValue(Portal?.Settings.ContentFontSize,
                SettingsService.Instance.AppSettings.PortalSettings.ContentFontSize);

        set => SetValue(Portal?.Settings.ContentFontSize,
            SettingsService.Instance.AppSettings.PortalSettings.ContentFontSize, value);
    }
    
    /// <summary>
    /// The font family name as text. HeaderFontObject below exposes the same stored setting as a
    /// FontFamily.
    /// </summary>
    public string HeaderFont
    {
        get => GetValue(Portal?.Settings.HeaderFont,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderFont);

        set => SetValue(Portal?.Settings.HeaderFont,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderFont, value);
    }
    
    /// <summary>
    /// Three settings share this flag, but six names are raised, because the Object wrappers read
    /// the same stored settings and need their own notifications.
    /// </summary>
    public bool HeaderFontOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HeaderFont.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            var overridden = value;
            Portal.Settings.HeaderFont.IsOverridden = overridden;
            Portal.Settings.HeaderFontStyle.IsOverridden = overridden;
            Portal.Settings.HeaderFontSize.IsOverridden = overridden;
            OnPropertyChanged(nameof(HeaderFontOverridden));
            OnPropertyChanged(nameof(HeaderFont));
            // HeaderFontObject and HeaderFontStyleObject read HeaderFont and HeaderFontStyle, so
            // they are raised alongside them.
            OnPropertyChanged(nameof(HeaderFontObject));
            OnPropertyChanged(nameof(HeaderFontStyle));
            OnPropertyChanged(nameof(HeaderFontStyleObject));
            OnPropertyChanged(nameof(HeaderFontSize));
        }
    }

    public string ContentFont
    {
        get => GetValue(Portal?.Settings.ContentFont,
                SettingsService.Instance.AppSettings.PortalSettings.ContentFont);

        set => SetValue(Portal?.Settings.ContentFont,
            SettingsService.Instance.AppSettings.PortalSettings.ContentFont, value);
    }
    
    /// <summary>
    /// Content family, size and style share one flag, and the FontFamily and FamilyTypeface
    /// wrappers are raised too.
    /// </summary>
    public bool ContentFontOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ContentFont.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            var overridden = value;
            Portal.Settings.ContentFont.IsOverridden = overridden;
            Portal.Settings.ContentFontSize.IsOverridden = overridden;
            Portal.Settings.ContentFontStyle.IsOverridden = overridden;
            OnPropertyChanged(nameof(ContentFontOverridden));
            OnPropertyChanged(nameof(ContentFont));
            OnPropertyChanged(nameof(ContentFontObject));
            OnPropertyChanged(nameof(ContentFontSize));
            OnPropertyChanged(nameof(ContentFontStyle));
            OnPropertyChanged(nameof(ContentFontStyleObject));
        }
    }

    /// <summary>
    /// Wraps the stored family name. Each read builds a new FontFamily from the string, and each
    /// write stores value.ToString(), which for a WPF FontFamily is its source name, so a round
    /// trip keeps the text. Writes need a non-null value. Because of CallerMemberName, SetValue
    /// receives the name HeaderFontObject, not HeaderFont.
    /// </summary>
    public FontFamily HeaderFontObject
    {
        get => new(GetValue(Portal?.Settings.HeaderFont,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderFont));
        set => SetValue(Portal?.Settings.HeaderFont,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderFont, value.ToString());
    }

    /// <summary>
    /// Converts between the stored FontSettings and a FamilyTypeface with the FontSettings helpers,
    /// one for each direction. The value reaches SetValue under the name HeaderFontStyleObject.
    /// </summary>
    public FamilyTypeface HeaderFontStyleObject
    {
        get => FontSettings.toFamilyTypeface(GetValue(Portal?.Settings.HeaderFontStyle,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderFontStyle));

        set => SetValue(Portal?.Settings.HeaderFontStyle,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderFontStyle, FontSettings.fromFamilyTypeface(value));
    }

    /// <summary>
    /// Content counterpart of HeaderFontObject, with the same string round trip and the same need
    /// for a non-null value.
    /// </summary>
    public FontFamily ContentFontObject
    {
        get => new(GetValue(Portal?.Settings.ContentFont,
            SettingsService.Instance.AppSettings.PortalSettings.ContentFont));
        set => SetValue(Portal?.Settings.ContentFont,
            SettingsService.Instance.AppSettings.PortalSettings.ContentFont, value.ToString());
    }

    /// <summary>
    /// Content counterpart of HeaderFontStyleObject. SetValue receives the name
    /// ContentFontStyleObject.
    /// </summary>
    public FamilyTypeface ContentFontStyleObject
    {
        get => FontSettings.toFamilyTypeface(GetValue(Portal?.Settings.ContentFontStyle,
                SettingsService.Instance.AppSettings.PortalSettings.ContentFontStyle));

        set => SetValue(Portal?.Settings.ContentFontStyle,
            SettingsService.Instance.AppSettings.PortalSettings.ContentFontStyle, FontSettings.fromFamilyTypeface(value));
    }

    /// <summary>
    /// The FontSettings object itself, the same setting the StyleObject wrapper converts. It has no
    /// flag of its own and follows HeaderFontOverridden.
    /// </summary>
    public FontSettings HeaderFontStyle
    {
        get => GetValue(Portal?.Settings.HeaderFontStyle,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderFontStyle);
        set => SetValue(Portal?.Settings.HeaderFontStyle,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderFontStyle, value);
    }

    /// <summary>
    /// Has no flag of its own and follows ContentFontOverridden, together with the content family
    /// and size.
    /// </summary>
    public FontSettings ContentFontStyle
    {
        get => GetValue(Portal?.Settings.ContentFontStyle,
            SettingsService.Instance.AppSettings.PortalSettings.ContentFontStyle);
        set => SetValue(Portal?.Settings.ContentFontStyle,
            SettingsService.Instance.AppSettings.PortalSettings.ContentFontStyle, value);
    }
    
    /// <summary>
    /// Header and content text shadows each have their own flag, unlike the grouped font settings.
    /// </summary>
    public bool HeaderTextDropShadowEffect
    {
        get => GetValue(Portal?.Settings.HeaderTextDropShadowEffect,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderTextDropShadowEffect);

        set => SetValue(Portal?.Settings.HeaderTextDropShadowEffect,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderTextDropShadowEffect, value);
    }
    
    public bool HeaderTextDropShadowEffectOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HeaderTextDropShadowEffect.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.HeaderTextDropShadowEffect.IsOverridden = value;
            OnPropertyChanged(nameof(HeaderTextDropShadowEffectOverridden));
            OnPropertyChanged(nameof(HeaderTextDropShadowEffect));
        }
    }
    
    public bool ContentTextDropShadowEffect
    {
        get => GetValue(Portal?.Settings.ContentTextDropShadowEffect,
                SettingsService.Instance.AppSettings.PortalSettings.ContentTextDropShadowEffect);

        set => SetValue(Portal?.Settings.ContentTextDropShadowEffect,
            SettingsService.Instance.AppSettings.PortalSettings.ContentTextDropShadowEffect, value);
    }
    
    public bool ContentTextDropShadowEffectOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ContentTextDropShadowEffect.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ContentTextDropShadowEffect.IsOverridden = value;
            OnPropertyChanged(nameof(ContentTextDropShadowEffectOverridden));
            OnPropertyChanged(nameof(ContentTextDropShadowEffect));
        }
    }

    /// <summary>
    /// An app-wide change raises HeaderHeightPlusBorderThickness and ContentHeight on every portal
    /// through WindowNotificationMap. For example, changing 30 to 40 makes both be re-read.
    /// </summary>
    public double HeaderHeight
    {
        get => GetValue(Portal?.Settings.HeaderHeight,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderHeight);

        set => SetValue(Portal?.Settings.HeaderHeight,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderHeight, value);
    }
    
    public bool HeaderHeightOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HeaderHeight.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.HeaderHeight.IsOverridden = value;
            OnPropertyChanged(nameof(HeaderHeightOverridden));
            OnPropertyChanged(nameof(HeaderHeight));
        }
    }

    /// <summary>
    /// Uses the WPF Dock enum. An app-wide change raises ContentHeight and
    /// HeaderHeightPlusBorderThickness on every portal.
    /// </summary>
    public Dock HeaderDock
    {
        get => GetValue(Portal?.Settings.HeaderDock,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderDock);

        set
        {
            SetValue(Portal?.Settings.HeaderDock,
                SettingsService.Instance.AppSettings.PortalSettings.HeaderDock, value);
        } 
    }

    public bool HeaderDockOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HeaderDock.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.HeaderDock.IsOverridden = value;
            OnPropertyChanged(nameof(HeaderDockOverridden));
            OnPropertyChanged(nameof(HeaderDock));
        }
    }
    
    /// <summary>
    /// An app-wide change raises only ContentHeight through WindowNotificationMap, not
    /// HeaderHeightPlusBorderThickness.
    /// </summary>
    public bool HeaderHidden
    {
        get => GetValue(Portal?.Settings.HeaderHidden,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderHidden);

        set => SetValue(Portal?.Settings.HeaderHidden,
            SettingsService.Instance.AppSettings.PortalSettings.HeaderHidden, value);
    }
    
    public bool HeaderHiddenOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HeaderHidden.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.HeaderHidden.IsOverridden = value;
            OnPropertyChanged(nameof(HeaderHiddenOverridden));
            OnPropertyChanged(nameof(HeaderHidden));
        }
    }

    /// <summary>
    /// A plain boolean setting with its own flag and no map entry, so an app-wide change refreshes
    /// only each portal's PtlSettings.
    /// </summary>
    public bool UseDisplayName
    {
        get => GetValue(Portal?.Settings.UseDisplayName,
            SettingsService.Instance.AppSettings.PortalSettings.UseDisplayName);

        set => SetValue(Portal?.Settings.UseDisplayName,
            SettingsService.Instance.AppSettings.PortalSettings.UseDisplayName, value);
    }
    
    public bool UseDisplayNameOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.UseDisplayName.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.UseDisplayName.IsOverridden = value;
            OnPropertyChanged(nameof(UseDisplayNameOverridden));
            OnPropertyChanged(nameof(UseDisplayName));
        }
    }
    
    public bool HideScrollBarOnPortals
    {
        get => GetValue(Portal?.Settings.HideScrollBarOnPortals,
            SettingsService.Instance.AppSettings.PortalSettings.HideScrollBarOnPortals);

        set => SetValue(Portal?.Settings.HideScrollBarOnPortals,
            SettingsService.Instance.AppSettings.PortalSettings.HideScrollBarOnPortals, value);
    }
    
    public bool HideScrollBarOnPortalsOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HideScrollBarOnPortals.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.HideScrollBarOnPortals.IsOverridden = value;
            OnPropertyChanged(nameof(HideScrollBarOnPortalsOverridden));
            OnPropertyChanged(nameof(HideScrollBarOnPortals));
        }
    }

    /// <summary>
    /// The header controls from here through HidePortalNameOnHeader each have their own flag and no
    /// map entry.
    /// </summary>
    public bool ShowLockUnlockOnHeader
    {
        get => GetValue(Portal?.Settings.ShowLockUnlockOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowLockUnlockOnHeader);

        set => SetValue(Portal?.Settings.ShowLockUnlockOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowLockUnlockOnHeader, value);
    }
    
    public bool ShowLockUnlockOnHeaderOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowLockUnlockOnHeader.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowLockUnlockOnHeader.IsOverridden = value;
            OnPropertyChanged(nameof(ShowLockUnlockOnHeaderOverridden));
            OnPropertyChanged(nameof(ShowLockUnlockOnHeader));
        }
    }

    public bool ShowSearchButtonOnHeader
    {
        get => GetValue(Portal?.Settings.ShowSearchButtonOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowSearchButtonOnHeader);

        set => SetValue(Portal?.Settings.ShowSearchButtonOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowSearchButtonOnHeader, value);
    }
    
    public bool ShowSearchButtonOnHeaderOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowSearchButtonOnHeader.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowSearchButtonOnHeader.IsOverridden = value;
            OnPropertyChanged(nameof(ShowSearchButtonOnHeaderOverridden));
            OnPropertyChanged(nameof(ShowSearchButtonOnHeader));
        }
    }

    public bool ShowCustomizationMenuOnHeader
    {
        get => GetValue(Portal?.Settings.ShowCustomizationMenuOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowCustomizationMenuOnHeader);

        set => SetValue(Portal?.Settings.ShowCustomizationMenuOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowCustomizationMenuOnHeader, value);
    }
    
    public bool ShowCustomizationMenuOnHeaderOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowCustomizationMenuOnHeader.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowCustomizationMenuOnHeader.IsOverridden = value;
            OnPropertyChanged(nameof(ShowCustomizationMenuOnHeaderOverridden));
            OnPropertyChanged(nameof(ShowCustomizationMenuOnHeader));
        }
    }

    public bool ShowExpandMinimizeButtonOnHeader
    {
        get => GetValue(Portal?.Settings.ShowExpandMinimizeButtonOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowExpandMinimizeButtonOnHeader);

        set => SetValue(Portal?.Settings.ShowExpandMinimizeButtonOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowExpandMinimizeButtonOnHeader, value);
    }
    
    public bool ShowExpandMinimizeButtonOnHeaderOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowExpandMinimizeButtonOnHeader.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowExpandMinimizeButtonOnHeader.IsOverridden = value;
            OnPropertyChanged(nameof(ShowExpandMinimizeButtonOnHeaderOverridden));
            OnPropertyChanged(nameof(ShowExpandMinimizeButtonOnHeader));
        }
    }

    public bool ShowMenuIconOnHeader
    {
        get => GetValue(Portal?.Settings.ShowMenuIconOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowMenuIconOnHeader);

        set => SetValue(Portal?.Settings.ShowMenuIconOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.ShowMenuIconOnHeader, value);
    }
    
    public bool ShowMenuIconOnHeaderOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowMenuIconOnHeader.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowMenuIconOnHeader.IsOverridden = value;
            OnPropertyChanged(nameof(ShowMenuIconOnHeaderOverridden));
            OnPropertyChanged(nameof(ShowMenuIconOnHeader));
        }
    }

    public bool HidePortalNameOnHeader
    {
        get => GetValue(Portal?.Settings.HidePortalNameOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.HidePortalNameOnHeader);

        set => SetValue(Portal?.Settings.HidePortalNameOnHeader,
            SettingsService.Instance.AppSettings.PortalSettings.HidePortalNameOnHeader, value);
    }
    
    public bool HidePortalNameOnHeaderOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.HidePortalNameOnHeader.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.HidePortalNameOnHeader.IsOverridden = value;
            OnPropertyChanged(nameof(HidePortalNameOnHeaderOverridden));
            OnPropertyChanged(nameof(HidePortalNameOnHeader));
        }
    }
    
    /// <summary>
    /// The file-visibility settings below each follow the plain pattern, with their own flag and no
    /// map entry.
    /// </summary>
    public bool ShowSystemFiles
    {
        get => GetValue(Portal?.Settings.ShowSystemFiles,
            SettingsService.Instance.AppSettings.PortalSettings.ShowSystemFiles);

        set => SetValue(Portal?.Settings.ShowSystemFiles,
            SettingsService.Instance.AppSettings.PortalSettings.ShowSystemFiles, value);
    }
    
    public bool ShowSystemFilesOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowSystemFiles.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowSystemFiles.IsOverridden = value;
            OnPropertyChanged(nameof(ShowSystemFilesOverridden));
            OnPropertyChanged(nameof(ShowSystemFiles));
        }
    }

    public bool ShowHiddenFilesAndFolders
    {
        get => GetValue(Portal?.Settings.ShowHiddenFilesAndFolders,
            SettingsService.Instance.AppSettings.PortalSettings.ShowHiddenFilesAndFolders);

        set => SetValue(Portal?.Settings.ShowHiddenFilesAndFolders,
            SettingsService.Instance.AppSettings.PortalSettings.ShowHiddenFilesAndFolders, value);
    }
    
    public bool ShowHiddenFilesAndFoldersOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowHiddenFilesAndFolders.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowHiddenFilesAndFolders.IsOverridden = value;
            OnPropertyChanged(nameof(ShowHiddenFilesAndFoldersOverridden));
            OnPropertyChanged(nameof(ShowHiddenFilesAndFolders));
        }
    }
    
    public bool ShowHiddenFilesTransparent
    {
        get => GetValue(Portal?.Settings.ShowHiddenFilesTransparent,
            SettingsService.Instance.AppSettings.PortalSettings.ShowHiddenFilesTransparent);

        set => SetValue(Portal?.Settings.ShowHiddenFilesTransparent,
            SettingsService.Instance.AppSettings.PortalSettings.ShowHiddenFilesTransparent, value);
    }
    
    public bool ShowHiddenFilesTransparentOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowHiddenFilesTransparent.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowHiddenFilesTransparent.IsOverridden = value;
            OnPropertyChanged(nameof(ShowHiddenFilesTransparentOverridden));
            OnPropertyChanged(nameof(ShowHiddenFilesTransparent));
        }
    }
    
    public bool ShowIconOverlays
    {
        get => GetValue(Portal?.Settings.ShowIconOverlays,
            SettingsService.Instance.AppSettings.PortalSettings.ShowIconOverlays);

        set => SetValue(Portal?.Settings.ShowIconOverlays,
            SettingsService.Instance.AppSettings.PortalSettings.ShowIconOverlays, value);
    }
    
    public bool ShowIconOverlaysOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowIconOverlays.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowIconOverlays.IsOverridden = value;
            OnPropertyChanged(nameof(ShowIconOverlaysOverridden));
            OnPropertyChanged(nameof(ShowIconOverlays));
        }
    }
    
    
    public bool ShowFullFileNameOnSelection
    {
        get => GetValue(Portal?.Settings.ShowFullFileNameOnSelection,
            SettingsService.Instance.AppSettings.PortalSettings.ShowFullFileNameOnSelection);

        set => SetValue(Portal?.Settings.ShowFullFileNameOnSelection,
            SettingsService.Instance.AppSettings.PortalSettings.ShowFullFileNameOnSelection, value);
    }
    
    public bool ShowFullFileNameOnSelectionOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ShowFullFileNameOnSelection.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ShowFullFileNameOnSelection.IsOverridden = value;
            OnPropertyChanged(nameof(ShowFullFileNameOnSelectionOverridden));
            OnPropertyChanged(nameof(ShowFullFileNameOnSelection));
        }
    }

    public bool AlwaysShowFullFileNames
    {
        get => GetValue(Portal?.Settings.AlwaysShowFullFileNames,
            SettingsService.Instance.AppSettings.PortalSettings.AlwaysShowFullFileNames);

        set => SetValue(Portal?.Settings.AlwaysShowFullFileNames,
            SettingsService.Instance.AppSettings.PortalSettings.AlwaysShowFullFileNames, value);
    }
    
    public bool AlwaysShowFullFileNamesOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.AlwaysShowFullFileNames.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.AlwaysShowFullFileNames.IsOverridden = value;
            OnPropertyChanged(nameof(AlwaysShowFullFileNamesOverridden));
            OnPropertyChanged(nameof(AlwaysShowFullFileNames));
        }
    }

    public bool SingleClickToOpen
    {
        get => GetValue(Portal?.Settings.SingleClickToOpen,
            SettingsService.Instance.AppSettings.PortalSettings.SingleClickToOpen);

        set => SetValue(Portal?.Settings.SingleClickToOpen,
            SettingsService.Instance.AppSettings.PortalSettings.SingleClickToOpen, value);
    }
    
    public bool SingleClickToOpenOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.SingleClickToOpen.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.SingleClickToOpen.IsOverridden = value;
            OnPropertyChanged(nameof(SingleClickToOpenOverridden));
            OnPropertyChanged(nameof(SingleClickToOpen));
        }
    }
    
    public bool DragDropEnabled
    {
        get => GetValue(Portal?.Settings.DragDropEnabled,
            SettingsService.Instance.AppSettings.PortalSettings.DragDropEnabled);

        set => SetValue(Portal?.Settings.DragDropEnabled,
            SettingsService.Instance.AppSettings.PortalSettings.DragDropEnabled, value);
    }
    
    public bool DragDropEnabledOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.DragDropEnabled.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.DragDropEnabled.IsOverridden = value;
            OnPropertyChanged(nameof(DragDropEnabledOverridden));
            OnPropertyChanged(nameof(DragDropEnabled));
        }
    }
    
    public bool ClickHeaderToExpandMinimize
    {
        get => GetValue(Portal?.Settings.ClickHeaderToExpandMinimize,
            SettingsService.Instance.AppSettings.PortalSettings.ClickHeaderToExpandMinimize);

        set => SetValue(Portal?.Settings.ClickHeaderToExpandMinimize,
            SettingsService.Instance.AppSettings.PortalSettings.ClickHeaderToExpandMinimize, value);
    }
    
    public bool ClickHeaderToExpandMinimizeOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ClickHeaderToExpandMinimize.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ClickHeaderToExpandMinimize.IsOverridden = value;
            OnPropertyChanged(nameof(ClickHeaderToExpandMinimizeOverridden));
            OnPropertyChanged(nameof(ClickHeaderToExpandMinimize));
        }
    }
    
    public bool AllowDragMovePortalFromContentArea
    {
        get => GetValue(Portal?.Settings.AllowDragMovePortalFromContentArea,
            SettingsService.Instance.AppSettings.PortalSettings.AllowDragMovePortalFromContentArea);

        set => SetValue(Portal?.Settings.AllowDragMovePortalFromContentArea,
            SettingsService.Instance.AppSettings.PortalSettings.AllowDragMovePortalFromContentArea, value);
    }
    
    public bool AllowDragMovePortalFromContentAreaOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.AllowDragMovePortalFromContentArea.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.AllowDragMovePortalFromContentArea.IsOverridden = value;
            OnPropertyChanged(nameof(AllowDragMovePortalFromContentAreaOverridden));
            OnPropertyChanged(nameof(AllowDragMovePortalFromContentArea));
        }
    }
    
    /// <summary>
    /// Has no Overridden companion in this class, so a scoped instance offers no toggle here to
    /// start or stop overriding it. Reads still go through GetValue.
    /// </summary>
    public bool AutoMinimizeWhenFocusIsLost
    {
        get => GetValue(Portal?.Settings.AutoMinimizeWhenFocusIsLost,
            SettingsService.Instance.AppSettings.PortalSettings.AutoMinimizeWhenFocusIsLost);

        set => SetValue(Portal?.Settings.AutoMinimizeWhenFocusIsLost,
            SettingsService.Instance.AppSettings.PortalSettings.AutoMinimizeWhenFocusIsLost, value);
    }
    
    public bool AutoExpandMinimizeOnHover
    {
        get => GetValue(Portal?.Settings.AutoExpandMinimizeOnHover,
            SettingsService.Instance.AppSettings.PortalSettings.AutoExpandMinimizeOnHover);

        set => SetValue(Portal?.Settings.AutoExpandMinimizeOnHover,
            SettingsService.Instance.AppSettings.PortalSettings.AutoExpandMinimizeOnHover, value);
    }
    
    public bool AutoExpandMinimizeOnHoverOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.AutoExpandMinimizeOnHover.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.AutoExpandMinimizeOnHover.IsOverridden = value;
            OnPropertyChanged(nameof(AutoExpandMinimizeOnHoverOverridden));
            OnPropertyChanged(nameof(AutoExpandMinimizeOnHover));
        }
    }
    
    public bool EnableAnimations
    {
        get => GetValue(Portal?.Settings.EnableAnimations,
            SettingsService.Instance.AppSettings.PortalSettings.EnableAnimations);

        set => SetValue(Portal?.Settings.EnableAnimations,
            SettingsService.Instance.AppSettings.PortalSettings.EnableAnimations, value);
    }

    /// <summary>
    /// Animations group: the on/off setting, the duration and the ease name share this flag and are
    /// re-raised together.
    /// </summary>
    public bool EnableAnimationsOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.EnableAnimations.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            var overridden = value;
            Portal.Settings.EnableAnimations.IsOverridden = overridden;
            // Duration and ease are switched in step with the on/off setting, so a portal cannot
            // override animations while inheriting their timing through this toggle.
            Portal.Settings.ExpandMinimizeAnimationDuration.IsOverridden = overridden;
            Portal.Settings.ExpandMinimizeAnimationEase.IsOverridden = overridden;
            OnPropertyChanged(nameof(EnableAnimationsOverridden));
            OnPropertyChanged(nameof(EnableAnimations));
            OnPropertyChanged(nameof(ExpandMinimizeAnimationDuration));
            OnPropertyChanged(nameof(ExpandMinimizeAnimationEase));
        }
    }
    
    /// <summary>
    /// A double with no flag of its own; it follows EnableAnimationsOverridden.
    /// </summary>
    public double ExpandMinimizeAnimationDuration
    {
        get => GetValue(Portal?.Settings.ExpandMinimizeAnimationDuration,
            SettingsService.Instance.AppSettings.PortalSettings.ExpandMinimizeAnimationDuration);

        set => SetValue(Portal?.Settings.ExpandMinimizeAnimationDuration,
            SettingsService.Instance.AppSettings.PortalSettings.ExpandMinimizeAnimationDuration, value);
    }
    
    /// <summary>
    /// The ease is stored as a name string and passed through unchanged.
    /// </summary>
    public string ExpandMinimizeAnimationEase
    {
        get => GetValue(Portal?.Settings.ExpandMinimizeAnimationEase,
            SettingsService.Instance.AppSettings.PortalSettings.ExpandMinimizeAnimationEase);

        set => SetValue(Portal?.Settings.ExpandMinimizeAnimationEase,
            SettingsService.Instance.AppSettings.PortalSettings.ExpandMinimizeAnimationEase, value);
    }
    
    public bool NavigateWithinPortal
    {
        get => GetValue(Portal?.Settings.NavigateWithinPortal,
            SettingsService.Instance.AppSettings.PortalSettings.NavigateWithinPortal);

        set => SetValue(Portal?.Settings.NavigateWithinPortal,
            SettingsService.Instance.AppSettings.PortalSettings.NavigateWithinPortal, value);
    }

    public bool NavigateWithinPortalOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.NavigateWithinPortal.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.NavigateWithinPortal.IsOverridden = value;
            OnPropertyChanged(nameof(NavigateWithinPortalOverridden));
            OnPropertyChanged(nameof(NavigateWithinPortal));
        }
    }

    /// <summary>
    /// Item margin group: the uniform margin and three side margins. All four are
    /// WindowNotificationMap keys, so an app-wide change to any of them raises ItemWidth and
    /// ItemHeight on every portal.
    /// </summary>
    public double ItemMargin
    {
        get => GetValue(Portal?.Settings.ItemMargin,
                SettingsService.Instance.AppSettings.PortalSettings.ItemMargin);

        set => SetValue(Portal?.Settings.ItemMargin,
            SettingsService.Instance.AppSettings.PortalSettings.ItemMargin, value);
    }
    
    public double ItemMarginTop
    {
        get => GetValue(Portal?.Settings.ItemMarginTop,
                SettingsService.Instance.AppSettings.PortalSettings.ItemMarginTop);

        set => SetValue(Portal?.Settings.ItemMarginTop,
            SettingsService.Instance.AppSettings.PortalSettings.ItemMarginTop, value);
    }
    
    public double ItemMarginRight
    {
        get => GetValue(Portal?.Settings.ItemMarginRight,
                SettingsService.Instance.AppSettings.PortalSettings.ItemMarginRight);

        set => SetValue(Portal?.Settings.ItemMarginRight,
            SettingsService.Instance.AppSettings.PortalSettings.ItemMarginRight, value);
    }
    
    public double ItemMarginBottom
    {
        get => GetValue(Portal?.Settings.ItemMarginBottom,
                SettingsService.Instance.AppSettings.PortalSettings.ItemMarginBottom);

        set => SetValue(Portal?.Settings.ItemMarginBottom,
            SettingsService.Instance.AppSettings.PortalSettings.ItemMarginBottom, value);
    }
    
    /// <summary>
    /// The four margin settings share one flag. Five names are raised: the flag and the four
    /// values.
    /// </summary>
    public bool ItemMarginOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ItemMargin.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            var overridden = value; 
            Portal.Settings.ItemMargin.IsOverridden = overridden;
            Portal.Settings.ItemMarginTop.IsOverridden = overridden;
            Portal.Settings.ItemMarginRight.IsOverridden = overridden;
            Portal.Settings.ItemMarginBottom.IsOverridden = overridden;
            OnPropertyChanged(nameof(ItemMarginOverridden));
            OnPropertyChanged(nameof(ItemMargin));
            OnPropertyChanged(nameof(ItemMarginTop));
            OnPropertyChanged(nameof(ItemMarginRight));
            OnPropertyChanged(nameof(ItemMarginBottom));
        }
    }

    /// <summary>
    /// A WindowNotificationMap key, so an app-wide change raises ItemWidth and ItemHeight on every
    /// portal.
    /// </summary>
    public double IconTextSpacing
    {
        get => GetValue(Portal?.Settings.IconTextSpacing,
            SettingsService.Instance.AppSettings.PortalSettings.IconTextSpacing);

        set => SetValue(Portal?.Settings.IconTextSpacing,
            SettingsService.Instance.AppSettings.PortalSettings.IconTextSpacing, value);
    }
    
    public bool IconTextSpacingOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.IconTextSpacing.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.IconTextSpacing.IsOverridden = value;
            OnPropertyChanged(nameof(IconTextSpacingOverridden));
            OnPropertyChanged(nameof(IconTextSpacing));
        }
    }
    
    /// <summary>
    /// Also a WindowNotificationMap key with the same ItemWidth and ItemHeight refresh on the
    /// app-wide path.
    /// </summary>
    public double ItemTextHeight
    {
        get => GetValue(Portal?.Settings.ItemTextHeight,
            SettingsService.Instance.AppSettings.PortalSettings.ItemTextHeight);

        set => SetValue(Portal?.Settings.ItemTextHeight,
            SettingsService.Instance.AppSettings.PortalSettings.ItemTextHeight, value);
    }
    
    public bool ItemTextHeightOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ItemTextHeight.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ItemTextHeight.IsOverridden = value;
            OnPropertyChanged(nameof(ItemTextHeightOverridden));
            OnPropertyChanged(nameof(ItemTextHeight));
        }
    }
    
    /// <summary>
    /// Stored as a double, e.g. 1.5. An app-wide change raises ItemWidth and ItemHeight on each
    /// portal.
    /// </summary>
    public double ItemWidthMultiplier
    {
        get => GetValue(Portal?.Settings.ItemWidthMultiplier,
            SettingsService.Instance.AppSettings.PortalSettings.ItemWidthMultiplier);

        set => SetValue(Portal?.Settings.ItemWidthMultiplier,
            SettingsService.Instance.AppSettings.PortalSettings.ItemWidthMultiplier, value);
    }
    
    public bool ItemWidthMultiplierOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ItemWidthMultiplier.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ItemWidthMultiplier.IsOverridden = value;
            OnPropertyChanged(nameof(ItemWidthMultiplierOverridden));
            OnPropertyChanged(nameof(ItemWidthMultiplier));
        }
    }
    
    /// <summary>
    /// Unlike the item margins, the content-area margins are not WindowNotificationMap keys, so
    /// app-wide changes raise no derived window property.
    /// </summary>
    public double ContentAreaMargin
    {
        get => GetValue(Portal?.Settings.ContentAreaMargin,
                SettingsService.Instance.AppSettings.PortalSettings.ContentAreaMargin);

        set => SetValue(Portal?.Settings.ContentAreaMargin,
            SettingsService.Instance.AppSettings.PortalSettings.ContentAreaMargin, value);
    }
    
    public double ContentAreaMarginTop
    {
        get => GetValue(Portal?.Settings.ContentAreaMarginTop,
                SettingsService.Instance.AppSettings.PortalSettings.ContentAreaMarginTop);

        set => SetValue(Portal?.Settings.ContentAreaMarginTop,
            SettingsService.Instance.AppSettings.PortalSettings.ContentAreaMarginTop, value);
    }
    
    public double ContentAreaMarginRight
    {
        get => GetValue(Portal?.Settings.ContentAreaMarginRight,
                SettingsService.Instance.AppSettings.PortalSettings.ContentAreaMarginRight);

        set => SetValue(Portal?.Settings.ContentAreaMarginRight,
            SettingsService.Instance.AppSettings.PortalSettings.ContentAreaMarginRight, value);
    }
    
    public double ContentAreaMarginBottom
    {
        get => GetValue(Portal?.Settings.ContentAreaMarginBottom,
                SettingsService.Instance.AppSettings.PortalSettings.ContentAreaMarginBottom);

        set => SetValue(Portal?.Settings.ContentAreaMarginBottom,
            SettingsService.Instance.AppSettings.PortalSettings.ContentAreaMarginBottom, value);
    }
    
    /// <summary>
    /// The four content-area margin settings share this one flag and are re-raised together.
    /// </summary>
    public bool ContentAreaMarginOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ContentAreaMargin.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            var overridden = value; 
            Portal.Settings.ContentAreaMargin.IsOverridden = overridden;
            Portal.Settings.ContentAreaMarginTop.IsOverridden = overridden;
            Portal.Settings.ContentAreaMarginRight.IsOverridden = overridden;
            Portal.Settings.ContentAreaMarginBottom.IsOverridden = overridden;
            OnPropertyChanged(nameof(ContentAreaMarginOverridden));
            OnPropertyChanged(nameof(ContentAreaMargin));
            OnPropertyChanged(nameof(ContentAreaMarginTop));
            OnPropertyChanged(nameof(ContentAreaMarginRight));
            OnPropertyChanged(nameof(ContentAreaMarginBottom));
        }
    }
    
    /// <summary>
    /// Stored as an int. This class gives its values no meaning and passes them through.
    /// </summary>
    public int ViewType
    {
        get => GetValue(Portal?.Settings.ViewType,
            SettingsService.Instance.AppSettings.PortalSettings.ViewType);

        set => SetValue(Portal?.Settings.ViewType,
            SettingsService.Instance.AppSettings.PortalSettings.ViewType, value);
    }
    
    public bool ViewTypeOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ViewType.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ViewType.IsOverridden = value;
            OnPropertyChanged(nameof(ViewTypeOverridden));
            OnPropertyChanged(nameof(ViewType));
        }
    }
    
    /// <summary>
    /// The four column-visibility settings have no Overridden companions in this class and no map
    /// entries.
    /// </summary>
    public bool FileSizeColumnShown
    {
        get => GetValue(Portal?.Settings.FileSizeColumnShown,
            SettingsService.Instance.AppSettings.PortalSettings.FileSizeColumnShown);

        set => SetValue(Portal?.Settings.FileSizeColumnShown,
            SettingsService.Instance.AppSettings.PortalSettings.FileSizeColumnShown, value);
    }
    
    public bool CreationDateColumnShown
    {
        get => GetValue(Portal?.Settings.CreationDateColumnShown,
            SettingsService.Instance.AppSettings.PortalSettings.CreationDateColumnShown);

        set => SetValue(Portal?.Settings.CreationDateColumnShown,
            SettingsService.Instance.AppSettings.PortalSettings.CreationDateColumnShown, value);
    }
    
    public bool LastModifiedDateColumnShown
    {
        get => GetValue(Portal?.Settings.LastModifiedDateColumnShown,
            SettingsService.Instance.AppSettings.PortalSettings.LastModifiedDateColumnShown);

        set => SetValue(Portal?.Settings.LastModifiedDateColumnShown,
            SettingsService.Instance.AppSettings.PortalSettings.LastModifiedDateColumnShown, value);
    }
    
    public bool AttributesColumnShown
    {
        get => GetValue(Portal?.Settings.AttributesColumnShown,
            SettingsService.Instance.AppSettings.PortalSettings.AttributesColumnShown);

        set => SetValue(Portal?.Settings.AttributesColumnShown,
            SettingsService.Instance.AppSettings.PortalSettings.AttributesColumnShown, value);
    }
    
    /// <summary>
    /// An int passed through unchanged. This class gives its values no meaning.
    /// </summary>
    public int ColumnHeaderTextAlignment
    {
        get => GetValue(Portal?.Settings.ColumnHeaderTextAlignment,
            SettingsService.Instance.AppSettings.PortalSettings.ColumnHeaderTextAlignment);

        set => SetValue(Portal?.Settings.ColumnHeaderTextAlignment,
            SettingsService.Instance.AppSettings.PortalSettings.ColumnHeaderTextAlignment, value);
    }
    
    public bool ColumnHeaderTextAlignmentOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ColumnHeaderTextAlignment.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ColumnHeaderTextAlignment.IsOverridden = value;
            OnPropertyChanged(nameof(ColumnHeaderTextAlignmentOverridden));
            OnPropertyChanged(nameof(ColumnHeaderTextAlignment));
        }
    }
    
    public double ColumnHeaderHeight
    {
        get => GetValue(Portal?.Settings.ColumnHeaderHeight,
            SettingsService.Instance.AppSettings.PortalSettings.ColumnHeaderHeight);

        set => SetValue(Portal?.Settings.ColumnHeaderHeight,
            SettingsService.Instance.AppSettings.PortalSettings.ColumnHeaderHeight, value);
    }
    
    public bool ColumnHeaderHeightOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.ColumnHeaderHeight.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.ColumnHeaderHeight.IsOverridden = value;
            OnPropertyChanged(nameof(ColumnHeaderHeightOverridden));
            OnPropertyChanged(nameof(ColumnHeaderHeight));
        }
    }
    
    /// <summary>
    /// Uses the same Dock enum as HeaderDock but is not a map key, so an app-wide change raises no
    /// derived window property.
    /// </summary>
    public Dock TabStripPlacement
    {
        get => GetValue(Portal?.Settings.TabStripPlacement,
            SettingsService.Instance.AppSettings.PortalSettings.TabStripPlacement);

        set
        {
            SetValue(Portal?.Settings.TabStripPlacement,
                SettingsService.Instance.AppSettings.PortalSettings.TabStripPlacement, value);
        } 
    }

    public bool TabStripPlacementOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.TabStripPlacement.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.TabStripPlacement.IsOverridden = value;
            OnPropertyChanged(nameof(TabStripPlacementOverridden));
            OnPropertyChanged(nameof(TabStripPlacement));
        }
    }
    
    /// <summary>
    /// Not a WindowNotificationMap key, unlike HeaderHeight, so only each portal's PtlSettings is
    /// refreshed on an app-wide change.
    /// </summary>
    public double TabStripHeight
    {
        get => GetValue(Portal?.Settings.TabStripHeight,
            SettingsService.Instance.AppSettings.PortalSettings.TabStripHeight);

        set => SetValue(Portal?.Settings.TabStripHeight,
            SettingsService.Instance.AppSettings.PortalSettings.TabStripHeight, value);
    }
    
    public bool TabStripHeightOverridden
    {
        get => IsScoped && Portal != null && Portal.Settings.TabStripHeight.IsOverridden;

        set
        {
            if (!(IsScoped && Portal != null)) return;
            Portal.Settings.TabStripHeight.IsOverridden = value;
            OnPropertyChanged(nameof(TabStripHeightOverridden));
            OnPropertyChanged(nameof(TabStripHeight));
        }
    }
    
    /// <summary>
    /// Built on first read and cached, so bindings always get the same command object. It has no
    /// CanExecute delegate, so it is always enabled.
    /// </summary>
    public DelegateCommand ResetAllSettingsCommand =>
        _resetAllSettingsCommand ??= new DelegateCommand(ExecuteResetAllSettingsCommand);

    /// <summary>
    /// All resetting happens inside the lambda given to ShowYesNo, so whether it runs depends on
    /// that service and the user's answer.
    /// </summary>
    private void ExecuteResetAllSettingsCommand()
    {
        MessageBoxService.Instance.ShowYesNo(Properties.Resources.AreYouSure,
            Properties.Resources.ResetAllStylingMessage, () =>
            {
                // Scoped: only this portal gets a new Settings object, so its values and override
                // flags are replaced together by whatever new Settings() holds.
                if (IsScoped)
                {
                    Portal.Settings = new Settings();
                    // Replacing the object changes what every Portal?.Settings read resolves to,
                    // so all bound properties need re-raising.
                    NotifyAll();
                }
                else
                {
                    // Unscoped: every portal in PortalService gets its own new Settings object
                    // through its PtlSettings, which is then told to NotifyAll.
                    // AppSettings.PortalSettings itself is not replaced on this branch.
                    foreach (var portal in PortalService.Instance.Portals)
                    {
                        // A new instance is made per portal, so no two portals end up sharing one
                        // settings object.
                        portal.PtlSettings.Portal.Settings = new Settings();
                        portal.PtlSettings.NotifyAll();
                    }
                }
            }, null);
    }

    /// <summary>
    /// Lazily built and cached like the reset command, and always enabled.
    /// </summary>
    public DelegateCommand CopySettingsCommand =>
        _copySettingsCommand ??= new DelegateCommand(ExecuteCopySettingsCommand);

    /// <summary>
    /// Reads Portal.Settings in either mode, so the instance needs a portal.
    /// </summary>
    private void ExecuteCopySettingsCommand()
    {
        // A deep copy is stored, so later edits to this portal do not change what a paste applies.
        // The clipboard lives on PortalService and is shared by every instance.
        PortalService.Instance.Clipboard = SerializerService.Instance.DeepCopy(Portal.Settings);
        // ClipboardPopulated raises nothing itself, so this NotifyAll call is the only
        // notification this command sends after it fills the clipboard.
        NotifyAll();
    }
    
    /// <summary>
    /// Always enabled, even with an empty clipboard; the execute method does its own check.
    /// </summary>
    public DelegateCommand PasteSettingsCommand =>
        _pasteSettingsCommand ??= new DelegateCommand(ExecutePasteSettingsCommand);

    private void ExecutePasteSettingsCommand()
    {
        // Null means nothing has been copied yet, and the paste then leaves the portal untouched.
        if (PortalService.Instance.Clipboard != null)
        {
            // Copies again on every paste, so portals pasted from the same clipboard never share
            // one settings object. Editing one does not affect the others or the clipboard.
            // Replaces the whole settings object, including override flags, with the copied one.
            Portal.Settings = SerializerService.Instance.DeepCopy(PortalService.Instance.Clipboard);
            // The whole Settings object was swapped, so all bound properties are re-raised.
            NotifyAll();
        }
    }

    /// <summary>
    /// Read-only and computed from the shared clipboard on each access. Every instance reports the
    /// same answer, but a binding re-reads it only when some notification prompts it.
    /// </summary>
    public bool ClipboardPopulated => PortalService.Instance.Clipboard != null;
}

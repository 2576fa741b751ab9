#region

using Portals.Model;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

#endregion

namespace Portals.Utils;

/// <summary>
/// Base class for view models, adding helpers for settings that wrap their value in
/// Setting&lt;T&gt;.
/// </summary>
public class Bindable : BindableBase
{
    #region Protected Methods

    /// <summary>
    ///     Method to use to update a setting at it's "outer property".
    /// </summary>
    /// <param name="setting">
    ///     The setting that is being updated.
    /// </param>
    /// <param name="value">
    ///     The new value that is being set.
    /// </param>
    /// <param name="propertyName">
    ///     The name of the outer property.
    /// </param>
    /// <typeparam name="T">
    ///     The underlying value.
    /// </typeparam>
    /// <returns>
    ///     <see langword="true"/> if the value was updated, <see langword="false"/> otherwise.
    /// </returns>
    protected bool UpdateSetting<T>(Setting<T> setting, T value, [CallerMemberName] string propertyName = null,
                                    string[] propsToNotify = null)
    {
        // A null setting is never updated; a setting holding null takes the new value.
        if (setting == null) return false;
        
        // Equal values make no change and raise no notification, which avoids needless refreshes
        // and loops between bindings.
        if (!Equals(setting.Value, value))
        {
            setting.Value = value;
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

            if (propsToNotify != null)
            {
                foreach (string propertyToNotify in propsToNotify)
                {
                    OnPropertyChanged(new PropertyChangedEventArgs(propertyToNotify));
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    ///     Gets the correct settings value based on whether or not the settingToCheck has overridden it's setting or not.
    /// </summary>
    /// <param name="settingToCheck">
    ///     The setting that is being checked to see if it is overridden.
    /// </param>
    /// <param name="backupSetting">
    ///     The backup setting to fall back on if settingToCheck is not overridden.
    /// </param>
    /// <typeparam name="T">
    ///     The underlying <see cref="Setting{T}.Value"/> of the setting.
    /// </typeparam>
    /// <returns>
    ///     The value of settingToCheck if it is overridden; otherwise, the value of the backupSetting.
    /// </returns>
    protected T GetSettingValue<T>(Setting<T> settingToCheck, Setting<T> backupSetting)
    {
        return settingToCheck.IsOverridden ? settingToCheck.Value : backupSetting.Value;
    }

    /// <summary>
    ///     Gets the correct settings value based on whether or not the settingToCheck has overridden it's setting or not.
    /// </summary>
    /// <param name="settingToCheck">
    ///     The setting that is being checked to see if it is overridden.
    /// </param>
    /// <param name="backupSetting">
    ///     The backup setting to fall back on if settingToCheck is not overridden.
    /// </param>
    /// <typeparam name="T">
    ///     The underlying <see cref="Setting{T}.Value"/> of the setting.
    /// </typeparam>
    /// <returns>
    ///     The <see cref="Setting{T}.Value"/> of settingToCheck if it is overridden; otherwise, <paramref name="backupSetting"/>.
    /// </returns>
    protected T GetSettingValue<T>(Setting<T> settingToCheck, T backupSetting)
    {
        return settingToCheck.IsOverridden ? settingToCheck.Value : backupSetting;
    }

    /// <summary>
    ///     Sends change notifications for a list of property names.
    /// </summary>
    /// <param name="props">
    ///     An array of all the names of the properties that need to be updated.
    /// </param>
    public void NotifyPropertyChanged(params string[] props)
    {
        foreach (string prop in props)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(prop));
        }
    }

    /// <summary>
    ///     Notifies all properties.
    /// </summary>
    public void NotifyAll()
    {
        // A null property name tells WPF bindings that every property on the object has changed.
        OnPropertyChanged(new PropertyChangedEventArgs(null));
    }

    #endregion
}

/*
 * Holds one arbitrary object in the Data dependency property. As a Freezable subclass it must
 * override CreateInstanceCore, which returns a fresh empty proxy.
 */
#region

using System.Windows;

#endregion

namespace Portals.Utils;

public class BindingProxy : Freezable
{
    #region Public Properties

    public object Data
    {
        get => GetValue(DataProperty);
        set => SetValue(DataProperty, value);
    }

    #endregion

    #region Constructors

    public BindingProxy()
    {
    }

    #endregion

    #region Protected Methods

    protected override Freezable CreateInstanceCore()
    {
        // Freezable uses this factory when it clones; the cloning code copies Data afterwards.
        return new BindingProxy();
    }

    #endregion

    #region Public Fields

    public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
        nameof(Data), typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

    #endregion
}

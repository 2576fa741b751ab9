using System.Windows;
using System.Windows.Controls;

namespace Portals.Controls
{
    /// <summary>
    /// One setting row: a labelled value toggle (or, when given content, that content as the
    /// setting's editor) and the switch that overrides the shared value for one portal.
    /// </summary>
    public partial class OverrideToggle : ContentControl
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            nameof(Label), typeof(string), typeof(OverrideToggle), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            nameof(IsChecked), typeof(bool), typeof(OverrideToggle),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsOverriddenProperty = DependencyProperty.Register(
            nameof(IsOverridden), typeof(bool), typeof(OverrideToggle),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ShowOverrideProperty = DependencyProperty.Register(
            nameof(ShowOverride), typeof(bool), typeof(OverrideToggle), new PropertyMetadata(false));

        public OverrideToggle()
        {
            InitializeComponent();
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        /// <summary>
        /// The value of a boolean setting.
        /// </summary>
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// Whether the portal's own value is used instead of the shared one.
        /// </summary>
        public bool IsOverridden
        {
            get => (bool)GetValue(IsOverriddenProperty);
            set => SetValue(IsOverriddenProperty, value);
        }

        /// <summary>
        /// Whether the override switch is shown (only in a portal's own settings window).
        /// </summary>
        public bool ShowOverride
        {
            get => (bool)GetValue(ShowOverrideProperty);
            set => SetValue(ShowOverrideProperty, value);
        }
    }
}

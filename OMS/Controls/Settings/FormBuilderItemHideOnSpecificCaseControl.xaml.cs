/*
 * A UserControl that exposes a settings item, its display name and the text for its
 * hide-on-specific-case option as dependency properties for its XAML to bind to. None of them has
 * a change callback, so setting them affects only those bindings.
 */
using OMS.Resources;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.Settings
{
    public partial class FormBuilderItemHideOnSpecificCaseControl : UserControl
    {
        public FormBuilderItemHideOnSpecificCaseControl() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ItemValue is registered as object but read through a cast, so any value stored in it
        /// must be a FormBuilderSettingsItemModel or null, or the getter throws.
        /// </summary>
        public OMS.Models.Shared.Settings.FormBuilder.FormBuilderSettingsItemModel ItemValue
        {
            get => (OMS.Models.Shared.Settings.FormBuilder.FormBuilderSettingsItemModel)GetValue(ItemValueProperty);
            set => SetValue(ItemValueProperty, value);
        }

        public string ItemNameText
        {
            get => (string)GetValue(ItemNameTextProperty);
            set => SetValue(ItemNameTextProperty, value);
        }

        public string HideOnSpecificCaseText
        {
            get => (string)GetValue(HideOnSpecificCaseTextProperty);
            set => SetValue(HideOnSpecificCaseTextProperty, value);
        }

        public static readonly DependencyProperty ItemNameTextProperty = DependencyProperty.Register("ItemNameText", typeof(string),
            typeof(FormBuilderItemHideOnSpecificCaseControl),
            new PropertyMetadata(default(string)));

        public static readonly DependencyProperty ItemValueProperty = DependencyProperty.Register("ItemValue", typeof(object),
            typeof(FormBuilderItemHideOnSpecificCaseControl),
            new PropertyMetadata(default(object)));

        /// <summary>
        /// Like ItemNameText, this defaults to null until a host sets or binds it.
        /// </summary>
        public static readonly DependencyProperty HideOnSpecificCaseTextProperty = DependencyProperty.Register("HideOnSpecificCaseText", typeof(string),
            typeof(FormBuilderItemHideOnSpecificCaseControl),
            new PropertyMetadata(default(string)));
    }
}

/*
 * A UserControl for a pallet-label multi-select settings item. It exposes the item model and its
 * display name as dependency properties that start as null and have no change callbacks, so they
 * serve only the bindings in its XAML.
 */
using OMS.Resources;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.Settings
{
    /// <summary>
    /// Interaction logic for FormBuilderPalletLabelItemMultiSelectControl.xaml
    /// </summary>
    public partial class FormBuilderPalletLabelItemMultiSelectControl : UserControl
    {
        public FormBuilderPalletLabelItemMultiSelectControl() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The value is stored as object and cast here, so binding anything other than a
        /// FormBuilderSettingsItemModel or null makes this getter throw.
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

        public static readonly DependencyProperty ItemNameTextProperty = DependencyProperty.Register("ItemNameText", typeof(string),
            typeof(FormBuilderPalletLabelItemMultiSelectControl),
            new PropertyMetadata(default(string)));

        public static readonly DependencyProperty ItemValueProperty = DependencyProperty.Register("ItemValue", typeof(object),
            typeof(FormBuilderPalletLabelItemMultiSelectControl),
            new PropertyMetadata(default(object)));
    }
}

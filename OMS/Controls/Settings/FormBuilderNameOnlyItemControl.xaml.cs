/*
 * A UserControl for a settings item that shows a name only. It carries the item model and display
 * name as dependency properties with null defaults and no change callbacks, for its XAML to bind.
 */
using OMS.Resources;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.Settings
{
    /// <summary>
    /// Interaction logic for FormBuilderNameOnlyItemControl.xaml
    /// </summary>
    public partial class FormBuilderNameOnlyItemControl : UserControl
    {
        public FormBuilderNameOnlyItemControl() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The value is read through a cast from the object-typed registration, so it must hold a
        /// FormBuilderSettingsItemModel or null.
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
            typeof(FormBuilderNameOnlyItemControl),
            new PropertyMetadata(default(string)));

        public static readonly DependencyProperty ItemValueProperty = DependencyProperty.Register("ItemValue", typeof(object),
            typeof(FormBuilderNameOnlyItemControl),
            new PropertyMetadata(default(object)));
    }
}

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Item.SubstitutedItem;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for SubstitutedItemsEditControl.xaml
    /// </summary>

    public partial class SubstitutedItemsEditControl : UserControl
    {
        /// <summary>
        /// Flag to indicate if the an event for adding the last item in the list was added.
        /// </summary>
        private bool _eventAdded;

        /// <summary>
        /// Control default constructor.
        /// </summary>
        public SubstitutedItemsEditControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event for the "Add" option.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event object.</param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            //This event is necessary to focus in the autocomplete for the last added item in the list.
            if (DataContext is SubstitutedItemsEditViewModel viewModel && _eventAdded == false)
            {
                // Set before subscribing so later clicks do not attach another handler; without it
                // each click would add one more focus handler.
                _eventAdded = true;
                // The handler is attached only once the Add button is clicked, and only if the
                // DataContext is already a SubstitutedItemsEditViewModel; otherwise a later click
                // retries.
                viewModel.LastItemAdded += (s, b) =>
                {
                    // An empty list has no last row, so the selection and focus steps are skipped.
                    if (this.ListBoxItems.Items.Count > 0)
                    {
                        // Selects the last row, e.g. with 3 items index 2, so it becomes the row
                        // whose AutoComplete receives focus.
                        this.ListBoxItems.SelectedIndex = this.ListBoxItems.Items.Count - 1;
                        ((ListBoxItems.ItemContainerGenerator.ContainerFromIndex(ListBoxItems.SelectedIndex) as ListBoxItem).FindVisualChildren<AutoComplete>(false).ToList()).FirstOrDefault()?.Focus();
                    }
                };
            }
        }
    }
}

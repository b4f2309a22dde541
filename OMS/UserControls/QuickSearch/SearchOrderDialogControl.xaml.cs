/*
 * Code-behind for the order search dialog, which builds its XAML content and then moves keyboard
 * focus into the search text box once loaded.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using OMS.ViewModels.QuickSearch;

namespace OMS.UserControls.QuickSearch
{
    /// <summary>
    /// Interaction logic for SearchOrderDialogControl.xaml
    /// </summary>
    public partial class SearchOrderDialogControl
    {
        public SearchOrderDialogControl()
        {
            InitializeComponent();
            // Focus is deferred to Loaded because the text box cannot take focus before the
            // control is in the visual tree.
            this.Loaded += this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.SearchItemText.Focus();
        }
    }
}

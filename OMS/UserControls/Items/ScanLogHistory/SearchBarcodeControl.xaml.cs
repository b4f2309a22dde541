using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items.ScanLogHistory
{
    /// <summary>
    /// Interaction logic for SearchBarcodeControl.xaml
    /// </summary>
    public partial class SearchBarcodeControl : BaseChildControl
    {
        public SearchBarcodeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reg the input is digit
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void UIElement_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Matches any run of non-digit characters in the typed text.
            var regex = new Regex("[^0-9]+");
            // Handled input is discarded, so only digits reach the barcode field.
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}

/*
 * Partial control class whose constructor only runs InitializeComponent, building the elements
 * declared in its XAML.
 */
namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for PrintItemLabelWithBarcodeSelectionControl.xaml
    /// </summary>
    public partial class PrintItemLabelWithBarcodeSelectionControl
   {
        public PrintItemLabelWithBarcodeSelectionControl()
        {
            InitializeComponent();
        }
    }
}

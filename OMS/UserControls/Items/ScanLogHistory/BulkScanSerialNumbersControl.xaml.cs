/*
 * Partial control class whose constructor only calls InitializeComponent, so the element tree
 * declared in its XAML is built on construction.
 */
using OMS.View.Core.Managers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Item.ScanLogHistory;

namespace OMS.UserControls.Items.ScanLogHistory
{
    /// <summary>
    /// Interaction logic for BulkScanSerialNumbersControl.xaml
    /// </summary>
    public partial class BulkScanSerialNumbersControl
    {
        public BulkScanSerialNumbersControl()
        {
            InitializeComponent();
        }
    }
}

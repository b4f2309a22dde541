/*
 * Partial control class whose constructor does nothing but call InitializeComponent, which creates
 * and wires the elements declared in the XAML markup.
 */
using OMS.View.Core.Managers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Item.ScanLogHistory;

namespace OMS.UserControls.Items.ScanLogHistory
{
    /// <summary>
    /// Interaction logic for BulkCreateSerialNumbersControl.xaml
    /// </summary>
    public partial class BulkCreateSerialNumbersControl
    {
        public BulkCreateSerialNumbersControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * The constructor loads the paired XAML, and the class adds no behavior of its own beyond
 * BaseChildControl.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Bill.Dialogs
{
    /// <summary>
    /// Interaction logic for BulkSaveBillsControl.xaml
    /// </summary>
    public partial class BulkSaveBillsControl : BaseChildControl
    {
        public BulkSaveBillsControl()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind for a BaseChildControl whose constructor only loads the layout declared in its XAML
 * file.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.Dialogs
{
    /// <summary>
    /// Interaction logic for BulkSaveCustomersControl.xaml
    /// </summary>
    public partial class BulkSaveCustomersControl : BaseChildControl
    {
        public BulkSaveCustomersControl()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind for the set-price control in the Dialogs namespace. Unlike the other dialog classes
 * beside it, it derives from BaseChildControl instead of BaseDialogContent, so it is hosted the
 * same way as the overview windows. It only loads its XAML.
 */
using OMS.Managers;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Utils;
using OMS.UnitOfMeasure.Models;
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for CrmInventorySetPriceDialogControl.xaml
    /// </summary>
    public partial class CrmInventorySetPriceDialogControl : View.Core.UserControls.Base.BaseChildControl
    {
        public CrmInventorySetPriceDialogControl()
        {
            // Named elements from the markup exist only after this call.
            this.InitializeComponent();
        }
    }
}

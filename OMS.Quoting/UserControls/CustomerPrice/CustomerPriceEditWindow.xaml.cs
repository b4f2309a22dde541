/*
 * Code-behind for the customer-price editing child control; it only loads XAML.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.Quoting.UserControls.CustomerPrice;

public partial class CustomerPriceEditWindow : BaseChildControl
{
    public CustomerPriceEditWindow()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind for the compare-pricing child control; it only loads its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.Quoting.UserControls.ComparePricing;

public partial class ComparePricingWindow : BaseChildControl
{
    public ComparePricingWindow()
    {
        InitializeComponent();
    }
}

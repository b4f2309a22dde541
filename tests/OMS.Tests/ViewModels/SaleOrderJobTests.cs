using System.Reflection;
using OMS.Shared.Common.Discount.Managers;
using OMS.ViewModels;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The sale order's jobs whose view models run here.
/// </summary>
public class SaleOrderJobTests
{
    /// <summary>
    /// "Price &amp; Discount": a typed percent works out the discount amount that Apply sends, through the dialog's discount
    /// manager (15 % of 200 is 30).
    /// </summary>
    [Fact]
    public void DiscountPrice_TypedPercentWorksOutTheAmount()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields the setter uses are laid as the
        // constructor and the view parameters lay them.
        var dialog = LaidViewModels.Lay<DiscountPriceViewModel>();
        typeof(DiscountPriceViewModel).GetField("_discountManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new DiscountManager());
        typeof(DiscountPriceViewModel).GetField("_originalAmount", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, 200m);

        dialog.Percent = 15m;

        Assert.Equal(30m, dialog.Amount);
    }
}

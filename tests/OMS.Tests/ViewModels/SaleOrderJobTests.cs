using System.Reflection;
using System.Runtime.CompilerServices;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Discount.Managers;
using OMS.Validation;
using OMS.ViewModels;
using OMS.ViewModels.Core.Base;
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
        var dialog = (DiscountPriceViewModel)RuntimeHelpers.GetUninitializedObject(typeof(DiscountPriceViewModel));
        typeof(ValidationViewModel).GetField("ValidationManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new ValidationManager());
        typeof(NotificationObject).GetField("_commands", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new Dictionary<string, DelegateCommand>());
        typeof(DiscountPriceViewModel).GetField("_discountManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new DiscountManager());
        typeof(DiscountPriceViewModel).GetField("_originalAmount", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, 200m);

        dialog.Percent = 15m;

        Assert.Equal(30m, dialog.Amount);
    }
}

using System.Collections.ObjectModel;
using System.Reflection;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.GlobalItem;
using OMS.ViewModels.SaleOrder.PointOfSale;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The point of sale's "Back to categories" button (BackToCategoriesCommand) leaves the open category and its items.
/// </summary>
public class PointOfSaleCategoryTests
{
    [Fact]
    public void Back_to_categories_clears_the_open_categorys_items()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields the setter and the command use
        // are laid as the constructor and the field initializers lay them, with a category open and its items listed.
        var pos = LaidViewModels.Lay<PointOfSaleGeneralViewModel>();
        typeof(PointOfSaleGeneralViewModel).GetField("_categoryItemsList", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(pos, new ObservableCollection<GlobalItemDto> { new() { Id = 5, Name = "Espresso" } });
        typeof(PointOfSaleGeneralViewModel).GetField("_selectedCategory", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(pos, new NameDescriptionDto { Id = 2, Name = "Coffee" });

        pos.BackToCategoriesCommand.Execute();

        Assert.Null(pos.SelectedCategory);
        Assert.Empty(pos.CategoryItemsList);
    }
}

/*
 * Tests three groups of order-line logic: the change text from PurchaseOrderComparer and the
 * snapshots from PurchaseOrderLineSnapshotProjector, OrderCurrencyItemMapper for sale order and
 * customer credit lines, and BillItemModel.Copy. Each class builds its lines with a small helper,
 * so the expected names, amounts and identities follow from that helper's defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.PurchaseOrders.Comparer;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Settings;
using Xunit;

namespace OMS.Tests.Domain;

public class PurchaseOrderChangeTextTests
{
    /// <summary>
    /// A null id makes an unsaved line. Every line gets the SKU "SKU" plus its item id and one
    /// default description "desc " plus its name, and the expected texts below rely on both.
    /// </summary>
    private static PurchaseOrderItemShortModel Line(long? id, long itemId, string name, decimal? qty) => new()
    {
        Id = id,
        ItemId = itemId,
        Item = new SellingItemModel { Id = itemId, Name = name, SKUNumber = "SKU" + itemId },
        Qty = qty,
        Descriptions = new List<OrderDescriptionModel> { new() { Text = "desc " + name, ShowAsDefault = true } }
    };

    [Fact]
    public void Change_text_lists_changed_quantity_and_added_line()
    {
        var before = new PurchaseOrderModel { Id = 1 };
        before.OrderItems.Add(Line(10, 100, "Chair", 5));

        var after = new PurchaseOrderModel { Id = 1 };
        after.OrderItems.Add(Line(10, 100, "Chair", 8));
        after.OrderItems.Add(Line(null, 200, "Table", 2));

        var text = new PurchaseOrderComparer().CalculateDifferences(before, after,
            new CompanySettingsDto { VendorItemNameDisplayMode = ItemNameDisplayMode.ShowItemName });

        // The changed line is named by its item name and default description, followed by the old
        // and new Qty.
        Assert.Contains("Chair, desc Chair: Qty changed from 5 to 8", text);
        Assert.Contains("Table", text);
    }

    [Fact]
    public void Unchanged_order_gives_no_text()
    {
        var before = new PurchaseOrderModel { Id = 1 };
        before.OrderItems.Add(Line(10, 100, "Chair", 5));
        var after = new PurchaseOrderModel { Id = 1 };
        after.OrderItems.Add(Line(10, 100, "Chair", 5));

        var text = new PurchaseOrderComparer().CalculateDifferences(before, after,
            new CompanySettingsDto { VendorItemNameDisplayMode = ItemNameDisplayMode.ShowItemName });

        // An unchanged order yields an empty string, not null.
        Assert.Equal(string.Empty, text);
    }

    [Theory]
    [InlineData(ItemNameDisplayMode.ShowItemName, "Chair")]
    [InlineData(ItemNameDisplayMode.ShowSku, "SKU100")]
    [InlineData(ItemNameDisplayMode.ShowSkuAndItemName, "Chair, SKU100")]
    public void Snapshot_names_line_by_display_mode_and_keys_unsaved_lines_by_their_guid(ItemNameDisplayMode mode, string expected)
    {
        // The saved line has no Qty and the unsaved one has no Id, so index 0 checks the Qty
        // default and index 1 checks the guid key.
        var saved = Line(10, 100, "Chair", null);
        var unsaved = Line(null, 100, "Chair", 3);

        var snapshots = new PurchaseOrderLineSnapshotProjector().Project(new List<PurchaseOrderItemShortModel> { saved, unsaved }, mode);

        Assert.Equal(expected, snapshots[0].ItemNumber);
        // A null Qty comes out as 0.
        Assert.Equal(0m, snapshots[0].Qty);
        Assert.Null(snapshots[0].ClientLineId);
        // An unsaved line is keyed by its InternalUniqueId, while the ClientLineId of a saved line
        // stays null.
        Assert.Equal(unsaved.InternalUniqueId, snapshots[1].ClientLineId);
        Assert.Equal("desc Chair", snapshots[1].Description);
    }
}

public class OrderCurrencyItemMapperTests
{
    /// <summary>
    /// Qty is 1 and Rate equals Amount, so each line's amount before discount is the number given.
    /// </summary>
    private static SaleOrderItemModel Item(string name, decimal amount, SaleOrderItemStatus status = SaleOrderItemStatus.None,
        decimal? discount = null, ItemType type = ItemType.InventoryItem) => new()
    {
        Item = new SellingItemModel { Name = name, Type = type },
        Qty = 1,
        Rate = amount,
        Amount = amount,
        DiscountAmount = discount,
        Status = status
    };

    [Fact]
    public void Cancelled_lines_are_left_out_and_discount_is_taken_off_the_amount()
    {
        var lines = new List<SaleOrderItemModel>
        {
            Item("Chair", 100, discount: 10),
            Item("Lamp", 40, SaleOrderItemStatus.Canceled)
        };

        var mapped = new OrderCurrencyItemMapper().Map(lines);

        var chair = Assert.Single(mapped);
        Assert.Equal("Chair", chair.ItemName);
        // Chair's 100 less its discount of 10 gives 90, and the cancelled Lamp is dropped.
        Assert.Equal(90m, chair.Amount);
        Assert.False(chair.IsGroupHeader);
    }

    [Fact]
    public void Group_header_takes_totals_of_its_live_children()
    {
        var group = Item("Set", 0, type: ItemType.Group);
        group.Qty = 2;
        group.ChildItems = new List<SaleOrderItemModel>
        {
            Item("Chair", 100, discount: 20),
            Item("Table", 60),
            Item("Broken", 999, SaleOrderItemStatus.Void),
            Item("Gone", 500, SaleOrderItemStatus.Canceled)
        };

        var header = Assert.Single(new OrderCurrencyItemMapper().Map(new List<SaleOrderItemModel> { group }));

        Assert.True(header.IsGroupHeader);
        // A void child is listed but not totalled; a cancelled child is totalled but not listed.
        Assert.Equal(640m, header.Amount);
        // 330 matches the undiscounted rates 100 + 60 + 500 = 660 spread over the group's Qty of
        // 2.
        Assert.Equal(330m, header.Rate);
        // The children keep their input order, without the cancelled one.
        Assert.Equal(new[] { "Chair", "Table", "Broken" }, header.ChildItems.Select(c => c.ItemName));
        Assert.All(header.ChildItems, c => Assert.True(c.IsGroupChild));
    }

    [Fact]
    public void Customer_credit_line_without_an_item_is_mapped_with_no_item_name()
    {
        var lines = new List<CustomerCreditItemModel>
        {
            new() { Item = new SellingItemModel { Name = "Chair" }, Qty = 1, ItemCost = 50, Amount = 50 },
            new() { Qty = 1, ItemCost = 20, Amount = 20 }
        };

        var mapped = new OrderCurrencyItemMapper().Map(lines);

        // A credit line with no Item still maps, with a null ItemName and its own Amount.
        Assert.Equal(new[] { "Chair", null }, mapped.Select(x => x.ItemName));
        Assert.Equal(20m, mapped[1].Amount);
    }
}

public class BillItemCopyTests
{
    [Fact]
    public void Copy_is_an_unsaved_line_with_its_own_identity()
    {
        var source = new BillItemModel
        {
            Id = 7,
            Qty = 3,
            OpenUserTasksCount = 2,
            PurchaseOrders = new List<NameDto> { new(5, "PO-5") },
            ChildItems = new List<BillItemModel> { new() { Id = 8, GroupId = 7 } }
        };

        // The copy drops the saved Id, the task count and the linked purchase orders, keeps Qty,
        // and gets a fresh InternalUniqueId.
        var copy = source.Copy();

        Assert.Null(copy.Id);
        Assert.Equal(3m, copy.Qty);
        Assert.Equal(0, copy.OpenUserTasksCount);
        Assert.Empty(copy.PurchaseOrders);
        Assert.NotEqual(source.InternalUniqueId, copy.InternalUniqueId);
        var child = Assert.Single(copy.ChildItems);
        Assert.Null(child.Id);
        // The copied child loses both its Id and its GroupId link to the source group.
        Assert.Null(child.GroupId);
        // The source child still has Id 8, so copying did not clear the source's children.
        Assert.Equal(8, source.ChildItems[0].Id);
    }
}

/*
 * Numbers each kind of daily transaction and labels it with a Description. The summary lines from
 * Sales to LandedCostAsset also get an Order that places each one within its report group. Three
 * groups can be read from the Order values: sales and tender lines use 0 to 16 with each number
 * once, bill and vendor credit totals use 0 and 1, and cost and asset lines use 0, 1 and 3 to 6.
 * Sorting by Order across groups would interleave them, so grouping must happen before ordering.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Reports
{
    /// <summary>
    /// Order is separate from the numeric value and only sets display position. Discount (14) has
    /// Order 2, so it appears between Returns and Net Sales. Order values repeat across groups:
    /// Sales, BillTotal and CostOfGoodSold all have Order 0. None of the members have Order 17 or
    /// 18, and the value 24 is skipped.
    /// </summary>
    public enum DailyTransactionType
    {
        /// <summary>
        /// None has no Description or Order, so ordering or labelling code must allow for a missing
        /// attribute.
        /// </summary>
        None = 0,

        /// <summary>
        /// Traced through the first group by Order: Sales 0, Returns 1, Discount 2, Net Sales 3,
        /// Taxes 4, then the tenders Cash to Gift Card at 5 to 8.
        /// </summary>
        [Description("Sales"), Order(0)]
        Sales = 1,
        [Description("Returns"), Order(1)]
        Returns = 2,
        
        [Description("Net Sales"), Order(3)]
        NetSales = 3,
        [Description("Taxes"), Order(4)]
        Taxes = 4,
        [Description("Cash"), Order(5)]
        Cash = 5,
        [Description("Check"), Order(6)] 
        Check = 6,
        [Description("Credit Card"), Order(7)]
        CreditCard = 7,
        [Description("Gift Card"), Order(8)]
        GiftCard = 8,

        /// <summary>
        /// Taxable Sales has value 9 but Order 11. Voucher (18) and Voucher Sales (19) take Order 9
        /// and 10, so they sort ahead of it despite their higher values.
        /// </summary>
        [Description("Taxable Sales"), Order(11)]
        TaxableSales = 9,
        [Description("Non Taxable Sales"), Order(12)]
        NonTaxableSales = 10,
        [Description("Tax Exempt Sale"), Order(13)]
        TaxExemptSale = 11,

        [Description("Gift Card Sales"), Order(14)]
        GiftCardSales = 12,

        [Description("On Account"), Order(15)]
        OnAccount = 13,

        [Description("Discount"), Order(2)]
        Discount = 14,
        [Description("Applied On Account"), Order(16)]
        AppliedOnAccount = 15,

        /// <summary>
        /// Bill and vendor credit totals restart Order at 0, so they form their own sorted group.
        /// </summary>
        [Description("Bill Total"), Order(0)]
        BillTotal = 16,
        [Description("Vendor Credit Total"), Order(1)]
        VendorCreditTotal = 17,

        [Description("Voucher"), Order(9)]
        Voucher = 18,
        [Description("Voucher Sales"), Order(10)]
        VoucherSales = 19,

        /// <summary>
        /// Cost and asset lines restart Order at 0. Order 2 is not used in this group.
        /// </summary>
        [Description("Cost of Good Sold"), Order(0)]
        CostOfGoodSold = 20,
        [Description("Asset"), Order(1)]
        Asset = 21,
        /// <summary>
        /// Adjustment COGS is value 22 with Order 3. The adjustment and landed cost lines then
        /// alternate between COGS and Asset up to Order 6.
        /// </summary>
        [Description("Adjustment COGS"), Order(3)]
        AdjustmentCOGS = 22,
        [Description("Adjustment Asset"), Order(4)]
        AdjustmentAsset = 23,
        [Description("Landed Cost COGS"), Order(5)]
        LandedCostCOGS = 25,
        [Description("Landed Cost Asset"), Order(6)]
        LandedCostAsset = 26,

        /// <summary>
        /// From Total onward no member has an Order attribute, so code that sorts by Order must
        /// handle its absence here as well as on None.
        /// </summary>
        [Description("Total")]
        Total = 27,
        /// <summary>
        /// This member named Order is a value of the enum. The Order(...) attributes above refer to
        /// the attribute type from OMS.Shared.Common.Attributes, not to it.
        /// </summary>
        [Description("Order")]
        Order = 28,
        [Description("Pre Order")]
        PreOrder = 29,
        [Description("Invoice")]
        Invoice = 30,
        [Description("Delivery")]
        Delivery = 31,
        [Description("Sales Credit Transaction")]
        SalesCreditTransaction = 32,
        [Description("Warehouse Adjustment")]
        WarehouseAdjustment = 33,
        [Description("Transfer To Warehouse")]
        TransferToWarehouse = 34,
        [Description("Buyback")]
        Buyback = 35,
        /// <summary>
        /// The Omni members are 36 to 39 here and 46 to 47 further down, so the Omni kinds do not
        /// form one contiguous range.
        /// </summary>
        [Description("Omni Payment")]
        OmniPayment = 36,
        [Description("Omni Buyback")]
        OmniBuyback = 37,
        [Description("Omni Payout")]
        OmniPayout = 38,
        [Description("Omni Repay")]
        OmniRepay = 39,
        [Description("Voucher Payment")]
        VoucherPayment = 40,
        [Description("Voucher Remove Credit")]
        VoucherRemoveCredit = 41,
        [Description("Multi Voucher Issue")]
        MultiVoucherIssue = 42,
        [Description("Multi Voucher Payment")]
        MultiVoucherPayment = 43,
        [Description("Purchase Order")]
        PurchaseOrder = 44,
        [Description("Purchase Invoice")]
        PurchaseInvoice = 45,
        [Description("Omni Income Transaction")]
        OmniIncomeTransaction = 46,
        [Description("Omni Expense Transaction")]
        OmniExpenseTransaction = 47,
        [Description("Adjustment Difference Increased")]
        AdjustmentDifferenceIncreased = 48,
        [Description("Adjustment Difference Decreased")]
        AdjustmentDifferenceDecreased = 49,
        [Description("Adjustment Automatic")]
        AdjustmentAutomatic = 50,
        [Description("Transfer To Warehouse Adjustment")]
        TransferToWarehouseAdjustment = 51,
        [Description("Customer Payment")]
        CustomerPayment = 52,
        [Description("Sales Tax Adjustment")]
        SalesTaxAdjustment = 53,
        [Description("Sales Discount Adjustment")]
        SalesDiscountAdjustment = 54,
        [Description("Bin Adjustment Increase")]
        BinAdjustmentIncrease = 55,
        [Description("Bin Adjustment Decrease")]
        BinAdjustmentDecrease = 56,
        [Description("Price Adjustment Increase")]
        PriceAdjustmentIncrease = 57,
        [Description("Price Adjustment Decrease")]
        PriceAdjustmentDecrease = 58,
        [Description("Pay Out")]
        PayOut = 59,
        [Description("Pay In")]
        PayIn = 60,
        [Description("Vendor Payment")]
        VendorPayment = 61,
        [Description("Vendor Prepay")]
        VendorPrepay = 62,
        [Description("Member Sales Override")]
        MemberSalesOverride = 63,
        [Description("Cash Back")]
        CashBack = 64,
        /// <summary>
        /// Debit Card has no Order, so unlike Cash to Gift Card it has no place among the ordered
        /// tender lines.
        /// </summary>
        [Description("Debit Card")]
        DebitCard = 65,
        [Description("Other Income")]
        OtherIncome = 66,
        /// <summary>
        /// Other Expense is the highest value, 67, so a member appended after it without an
        /// explicit value gets 68.
        /// </summary>
        [Description("Other Expense")]
        OtherExpense = 67,

    }
}

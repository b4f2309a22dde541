/*
 * Breaks a sale order's payment due into a deposit part and a shipping part, each with a percent,
 * an amount, the paid amount and the amount due. It adds the total due and the amount now due.
 * Boolean flags give the current stage and say whether the payment blocks processing or shipping
 * or is only informational. Every value is set by the producer, and none is computed here.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class OrderPaymentDueDetailDto
{
    public decimal DepositPercent { get; set; }

    public decimal DepositAmount { get; set; }

    public decimal DepositPaidAmount { get; set; }

    public decimal DepositAmountDue { get; set; }

    public decimal ShippingPercent { get; set; }

    public decimal ShippingAmount { get; set; }

    public decimal ShippingPaidAmount { get; set; }

    public decimal ShippingAmountDue { get; set; }

    public decimal TotalAmountDue { get; set; }

    public bool IsDepositStage { get; set; }

    public string PaymentTermName { get; set; }

    public bool IsDepositRequired { get; set; }

    public bool DepositRequiredBeforeProcessing { get; set; }

    public bool DepositOverridden { get; set; }

    public bool RequiredBeforeShipping { get; set; }

    public bool BlocksProcessing { get; set; }

    public bool BlocksShipping { get; set; }

    public bool IsInformational { get; set; }

    public bool ShippingNotYetDue { get; set; }

    public decimal AmountNowDue { get; set; }

    /// <summary>
    /// Starts empty, so ship order numbers can be appended without a null check.
    /// </summary>
    public IList<string> ShippingOverriddenShipOrderNumbers { get; set; } = new List<string>();
}

/*
 * Wraps a payment-term order item DTO so a view can bind to it, and computes the line's amount and
 * tax. Most properties read from and write to the wrapped Model through SetProperty. TaxRate and
 * DiscountTaxable are kept only on this object and are never written to Model. CalculateAmount and
 * CalculateTax each work from Qty, Rate and DiscountRate, so either can be called without the
 * other.
 */
using System;
using OMS.Domain.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.SaleOrder.OrderPaymentTerm;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.PurchaseOrder.Edit;
using MireDex.Client.ViewModels;
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.SaleOrder.Edit.PaymentTerms;

public class SaleOrderPaymentTermOrderItemViewModel : NotificationObject<CustomerOrderPaymentTermOrderItemDto>
{

  public string ItemName
  {
    get => Model.ItemName;
    set => SetProperty(() => ItemName, () => Model.ItemName, Model, value);
  }

  public string Description
  {
    get => Model.Description;
    set => SetProperty(() => Description, () => Model.Description, Model, value, false);
  }

  public decimal Qty
  {
    get => Model.Qty;
    set => SetProperty(() => Qty, () => Model.Qty, Model, value, false);
  }

  public UnitOfMeasureDto? UnitOfMeasure
  {
    get => Model.UnitOfMeasure;
    set => SetProperty(() => UnitOfMeasure, () => Model.UnitOfMeasure, Model, value, false);
  }

  public decimal Rate
  {
    get => Model.Rate;
    set => SetProperty(() => Rate, () => Model.Rate, Model, value, false);
  }

  public decimal Amount
  {
    get => Model.Amount;
    set => SetProperty(() => Amount, () => Model.Amount, Model, value, false);
  }

  public decimal? DiscountRate
  {
    get => Model.DiscountRate;
    set => SetProperty(() => DiscountRate, () => Model.DiscountRate, Model, value, false);
  }

  public decimal? DiscountAmount
  {
    get => Model.DiscountAmount;
    set => SetProperty(() => DiscountAmount, () => Model.DiscountAmount, Model, value, false);
  }

  public decimal? TaxAmount
  {
    get => Model.TaxAmount;
    set => SetProperty(() => TaxAmount, () => Model.TaxAmount, Model, value, false);
  }

  /// <summary>
  /// Held only here; when it is null, CalculateTax clears TaxAmount.
  /// </summary>
  public decimal? TaxRate { get; set; }

  public long? SaleOrderItemId => Model.SaleOrderItemId;

  public Guid UniqueId
  {
    get => Model.UniqueId;
    set => Model.UniqueId = value;
  }

  /// <summary>
  /// When true and a DiscountRate is set, CalculateTax works out tax on the discounted price.
  /// </summary>
  public bool DiscountTaxable { get; set; }

  private readonly IDiscountManager _discountManager;

  public SaleOrderPaymentTermOrderItemViewModel(IDiscountManager discountManager)
  {
    _discountManager = discountManager;
  }

  /// <summary>
  /// The line amount is Qty × Rate, rounded, less the DiscountRate percentage when one is set;
  /// DiscountAmount then holds the amount taken off.
  /// </summary>
  public void CalculateAmount()
  {
    var itemTotal = RoundHelper.RoundTotal(Qty * Rate);
    if (DiscountRate != null)
    {
      // The discount is taken from the rounded total. For example, 3 × 10 = 30 with DiscountRate
      // 15 gives DiscountAmount 4.5 and Amount 25.5.
      DiscountAmount = RoundHelper.RoundTotal(itemTotal * (DiscountRate.Value / 100));
      Amount = itemTotal - DiscountAmount.Value;
    }
    else
    {
      Amount = itemTotal;
    }
  }

  public void CalculateTax()
  {
    if (TaxRate == null)
    {
      TaxAmount = null;
    }
    else
    {
      // The discount here is applied before a single rounding, and it comes from DiscountRate
      // rather than DiscountAmount. The tax base can therefore differ from Amount by one rounding
      // step.
      var itemTotal = Qty * Rate;
      if (DiscountRate != null && DiscountTaxable)
      {
        itemTotal = itemTotal * (1 - DiscountRate.Value / 100);
      }
      itemTotal = RoundHelper.RoundTotal(itemTotal);
      // For example, a base of 25.5 with TaxRate 8 gives a TaxAmount of 2.04.
      TaxAmount = RoundHelper.RoundTotal(itemTotal * (TaxRate.Value / 100));
    }
  }
}

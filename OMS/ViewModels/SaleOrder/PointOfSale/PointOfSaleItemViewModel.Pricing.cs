/*
 * Prices a point-of-sale order line: it takes the exchange rate of the order's currency, sets the
 * unit of measure and quantity, loads the item image, and derives the line rate from the USD unit
 * price plus a markup. ShowAddItemDialogAsync drives the add flow. It fixes the quantity, unit and
 * currency rate, sets the item and fills the input for the rate and quantity dialog. From the
 * dialog's result it writes the unit, rate and quantity, and for an import also the future
 * purchase fields, taxes and PriceUoD, before ApplyMarkUpAndPriceUodAsync sets the rate and
 * recalculates tax and amount. CurrentRate is state shared by these steps: conversions from and to
 * USD use it, and raw amounts are used when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using DevExpress.Mvvm;
using NLog;
using OMS.Domain.Base;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PointOfSale;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Entities;
using OMS.Quoting.Models;
using OMS.Resources;
using OMS.Models.Shared.Taxes;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Discount;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.UserControls.PointOfSale;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.ViewModels.UnitOfMeasure;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    using Dictionary = OMS.Resources.Dictionary;
    using ItemType = OMS.Shared.Common.Enums.Item.ItemType;
    public partial class PointOfSaleItemViewModel : BaseOrderItemViewModel<SaleOrderItemModel, PointOfSaleViewModel>, IDiscountableItemModel, ITaxableItemViewModel
    {
        private CurrencyRate _currentRate;
        private bool _isExistsChildOrdersItemsForApply;
        private BitmapFrame _itemImage;

        /// <summary>
        /// The exchange rate of the order's currency, or null when the order has none (amounts
        /// then stay in USD).
        /// </summary>
        public CurrencyRate CurrentRate { get => _currentRate; set => SetProperty(() => CurrentRate, ref _currentRate, value); }

        /// <summary>
        /// Whether the line's changes are still to be applied to the lines of its child orders.
        /// </summary>
        public bool IsExistsChildOrdersItemsForApply { get => _isExistsChildOrdersItemsForApply; set => SetProperty(() => IsExistsChildOrdersItemsForApply, ref _isExistsChildOrdersItemsForApply, value); }

        /// <summary>
        /// The image of the line's item.
        /// </summary>
        public BitmapFrame ItemImage { get => _itemImage; set => SetProperty(() => ItemImage, ref _itemImage, value); }

        /// <summary>
        /// This and the properties below read and write the field of the same name on Model through
        /// SetProperty, so the line view model keeps no copy of its own.
        /// </summary>
        public DateTime? ShipmentExpectedDate { get => Model.ShipmentExpectedDate; set => SetProperty(() => ShipmentExpectedDate, () => Model.ShipmentExpectedDate, Model, value); }

        public bool GetFuturePurchaseRate { get => Model.GetFuturePurchaseRate; set => SetProperty(() => GetFuturePurchaseRate, () => Model.GetFuturePurchaseRate, Model, value); }

        public decimal? FuturePurchaseRateFactoryCurrency { get => Model.FuturePurchaseRateFactoryCurrency; set => SetProperty(() => FuturePurchaseRateFactoryCurrency, () => Model.FuturePurchaseRateFactoryCurrency, Model, value); }

        public long? FuturePurchaseRateFactoryCurrencyId { get => Model.FuturePurchaseRateFactoryCurrencyId; set => SetProperty(() => FuturePurchaseRateFactoryCurrencyId, () => Model.FuturePurchaseRateFactoryCurrencyId, Model, value); }

        public decimal? FuturePurchaseRateSupplierCurrency { get => Model.FuturePurchaseRateSupplierCurrency; set => SetProperty(() => FuturePurchaseRateSupplierCurrency, () => Model.FuturePurchaseRateSupplierCurrency, Model, value); }

        public long? FuturePurchaseRateSupplierCurrencyId { get => Model.FuturePurchaseRateSupplierCurrencyId; set => SetProperty(() => FuturePurchaseRateSupplierCurrencyId, () => Model.FuturePurchaseRateSupplierCurrencyId, Model, value); }

        public decimal? FuturePurchaseRate { get => Model.FuturePurchaseRate; set => SetProperty(() => FuturePurchaseRate, () => Model.FuturePurchaseRate, Model, value); }

        public decimal? FuturePurchaseMarkup { get => Model.FuturePurchaseMarkup; set => SetProperty(() => FuturePurchaseMarkup, () => Model.FuturePurchaseMarkup, Model, value); }

        /// <summary>
        /// The price (USD) per unit of measure that the rate is worked out from.
        /// </summary>
        public decimal? PriceUoD { get => Model.PriceUoD; set => SetProperty(() => PriceUoD, () => Model.PriceUoD, Model, value); }

        public string NSNumber { get => Model.NSNumber; set => SetProperty(() => NSNumber, () => Model.NSNumber, Model, value); }

        public string SSCC { get => Model.SSCC; set => SetProperty(() => SSCC, () => Model.SSCC, Model, value); }

        /// <summary>
        /// The withholding tax of the line.
        /// </summary>
        public TaxCodeDto WHTaxRate { get => Model.WHTaxRate; set => SetProperty(() => WHTaxRate, () => Model.WHTaxRate, Model, value); }

        /// <summary>
        /// Takes the exchange rate of the order's currency (the order keeps it with its currency);
        /// without force a rate already taken is kept.
        /// </summary>
        public Task RefreshRates(bool force)
        {
            // Without force, a rate already held is kept even if the order's rate has since
            // changed; ShowAddItemDialogAsync and ApplyMarkUpAndPriceUodAsync pass true to take it
            // again.
            if (CurrentRate != null && !force)
            {
                return Task.CompletedTask;
            }

            var order = ParentViewModel?.Model;
            // A missing parent order, a null exchange rate or a zero rate all leave CurrentRate
            // null, so later conversions use the raw USD amounts; for example, ExchangeRate 0
            // gives null rather than a rate of zero.
            CurrentRate = order?.ExchangeRate is decimal rate && rate != 0
                ? new CurrencyRate(order.Currency, rate)
                : null;

            // The work is synchronous; the Task return only lets callers await it alongside the
            // asynchronous steps.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the line's unit of measure by its id (from the units loaded for the item, else from
        /// the server) and, when a quantity is given, the quantity. With reloadAvailableQty the
        /// stock of the item in that unit is loaded again. A null id leaves the unit as it is.
        /// </summary>
        public async Task SetCurrentUoM(long? unitOfMeasureId, decimal? qty, bool reloadAvailableQty)
        {
            // Nothing is looked up when no id is given or the id already matches the selected
            // unit. The lookup tries the units loaded for the item first, then the item's own
            // unit, and only then asks the server.
            if (unitOfMeasureId.HasValue && SelectedUnitOfMeasure?.Id != unitOfMeasureId)
            {
                var uom = UnitsOfMeasure?.FirstOrDefault(x => x.Id == unitOfMeasureId)
                          ?? (ShortModel?.UnitOfMeasure?.Id == unitOfMeasureId ? ShortModel.UnitOfMeasure : null)
                          ?? await _unitOfMeasureManager.LoadById(unitOfMeasureId.Value);

                // Only a line with an item id goes through SetUnitOfMeasureInternal; otherwise the
                // unit is written straight to the model.
                if (reloadAvailableQty && ShortModel?.Id != null)
                {
                    await SetUnitOfMeasureInternal(uom);
                }
                else
                {
                    Model.UnitOfMeasure = uom;
                    // The unit was written to Model rather than through SelectedUnitOfMeasure, so
                    // the change is raised by hand for bindings on that property.
                    RaisePropertyChanged(() => SelectedUnitOfMeasure);
                }
            }

            // The quantity is applied even when the unit was left unchanged or no unit id was
            // given.
            if (qty.HasValue)
            {
                Ordered = qty;
            }
        }

        /// <summary>
        /// Loads the image of the line's item: its thumbnail, or the medium-size image. An item
        /// without an image, or a file that is no image, leaves none.
        /// </summary>
        private async Task LoadImagesAsync(bool thumbnail)
        {
            var imageId = ShortModel?.ImageId;
            // A line without an item, or an item without an image id, clears any image shown
            // before.
            if (!imageId.HasValue)
            {
                ItemImage = null;
                return;
            }

            var stream = thumbnail
                ? await _fileStorageService.LoadThumbnailImage(imageId)
                : await _fileStorageService.LoadMedium(imageId);

            ItemImage = ConvertImageStream(stream);
        }

        private static BitmapFrame ConvertImageStream(Stream stream)
        {
            try
            {
                // A null, unreadable or empty stream gives no image. BitmapCacheOption.OnLoad
                // decodes the whole stream during Create, so the frame does not need the stream
                // afterwards.
                if (stream?.CanRead == true && stream.Length > 0)
                {
                    return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
            }
            catch (Exception)
            {
                // Not an image: the line shows none.
            }

            return null;
        }

        /// <summary>
        /// Works the line's rate out from PriceUoD: with applyMarkUp the future purchase markup
        /// (percent) is put on it; with updateOriginalRate it also becomes the original rate; with
        /// refreshRates the currency rate is taken again first; with recalculate the tax and the
        /// amount are calculated again. A line without PriceUoD keeps its rate.
        /// </summary>
        private async Task ApplyMarkUpAndPriceUodAsync(bool applyMarkUp, bool updateOriginalRate, bool refreshRates, bool recalculate)
        {
            // The forced refresh takes the order's exchange rate again, even when a rate is
            // already held.
            if (refreshRates)
            {
                await RefreshRates(true);
            }

            // Without PriceUoD the rate is left alone, but the tax and amount are still
            // recalculated when recalculate is set.
            if (PriceUoD.HasValue)
            {
                var rate = PriceUoD.Value;
                if (applyMarkUp && FuturePurchaseMarkup.HasValue)
                {
                    // The markup is a percent of the base price; for example, PriceUoD 80 with
                    // markup 25 gives 80 + 80 × 25 / 100 = 100.
                    rate += rate * FuturePurchaseMarkup.Value / 100;
                }

                if (updateOriginalRate)
                {
                    OriginalRate = rate;
                }

                await SetRate(rate);
            }

            if (recalculate)
            {
                CalculateTax();
                CalculateAmount();
            }
        }

        private async Task ShowItemSalesHistoryAsync()
        {
            // Only a line with an item opens the history. Item, customer and unit go in through
            // ViewParams under "InputModel", since the dialog is shown with a null input.
            if (ShortModel.Id.HasValue)
            {
                ViewParams["InputModel"] = new VendorPriceHistoryPanelInputParams
                {
                    ItemId = ShortModel?.Id, CustomerId = ParentViewModel?.CurrentCustomer?.Id,
                    UnitOfMeasureId = ShortModel?.UnitOfMeasureId
                };
                var result = await new DialogControl<object>(typeof(PosItemSalesHistoryDialog)).ShowDialog<object>(null, Resources.Dictionary.t_PriceInfo);
                var resultModel = result as PointOfSaleItemSalesHistoryDialogResultModel;

                // Only a result of the history result type opens the invoice quick view, using the
                // InvoiceId that result carries; any other result does nothing.
                if (resultModel != null)
                    ParentViewModel?.PosParentViewModel?.InvoiceQuickViewDetailedPanel.Show(resultModel.InvoiceId);
            }
        }


        /// <summary>
        /// Returns true when the rate and quantity dialog gives back no result, and false once a
        /// result has been applied to the line. With skipRateAndQtyPopupPOS set, the unit, image
        /// and unit search steps are left out and the rate panel is hidden.
        /// </summary>
        private async Task<bool> ShowAddItemDialogAsync(SellingItemModel? value, decimal? qty, bool skipRateAndQtyPopupPOS)
        {
            // The company settings supply the fallbacks used below: the default markup, the
            // default tax rate and the default withholding tax rate.
            var compSetting = await _companySettingsProvider.GetCompanySettingsAsync();

            decimal parameterQty;

            // Sales prices A, Cordoba and Pound come from this lookup; without an item they are
            // passed as 0.
            var salesItemsAdditionalInfo = value == null
                ? null
                : await _itemService.GetAdditionalInfoByItemId(value.Id, value.VendorId, SelectedWarehouse?.Id);

            if (qty == null)
            {
                // Without a quantity, a positive MOQ is used, otherwise 1; for example, MOQ 12
                // gives 12, and MOQ 0 or null gives 1.
                parameterQty = value?.MOQ > 0 ? (decimal)value.MOQ : 1;
            }
            else
            {
                // A given quantity is kept only when above 1; for example, 3 stays 3, while 0.5 or
                // 0 becomes 1.
                parameterQty = qty.Value > 1 ? (decimal)qty : 1;
            }

            if (skipRateAndQtyPopupPOS is false)
            {
                if (((value?.UnitOfMeasureId.HasValue ?? false)))
                {

                    await SetCurrentUoM(value?.UnitOfMeasureId, parameterQty, true);

                    if (value?.UnitOfMeasureId != null)
                        await LoadImagesAsync(true);
                }
                else
                {
                    // With no unit id, SetCurrentUoM leaves the unit as it is and only sets the
                    // quantity.
                    await SetCurrentUoM(value?.UnitOfMeasureId, parameterQty, true);
                }

                await RefreshRates(true);
            }

            // This also covers the skip path, which never refreshed the rate above. The rate stays
            // null if the order has no nonzero exchange rate.
            if (CurrentRate is null)
            {
                await RefreshRates(true);
            }
            //item Barcode
            string? snItemBarCode = value?.IsNSNumber == true && !string.IsNullOrEmpty(value?.Barcode)
                ? value?.Barcode.Substring(2, value.Barcode.Length - 6) : null;

            // The item is set after the unit and currency rate, so the input model below reads the
            // line's Rate as it stands after SetItem.
            await SetItem(value, true);

            Visibility visibilityRatePanel = Visibility.Collapsed;

            if (skipRateAndQtyPopupPOS is false)
            {
                // Deal items and skipped popups keep the rate panel collapsed; every other item
                // shows it.
                if (value is null || value.Type != ItemType.DealType)
                {
                    visibilityRatePanel = Visibility.Visible;
                    if (value is not null && value.UnitOfMeasureId is not null)
                    {
                        await LoadImagesAsync(true);
                    }
                }
            }

            var parameters = new Dictionary<string, object>
            {
                ["InputModel"] = new AddItemPOSInputModel
                {
                    CompanySettings = compSetting,
                    ItemType = value?.Type,
                    ProfitRate = (value?.ProfitRate == 0 ? compSetting.DefaultMarkUp : value?.ProfitRate) ?? null,
                    OriginalPrice = CurrentRate == null
                        ? value?.ItemCost
                        : CurrentRate.ConvertFromUsd(value?.ItemCost),
                    AverageCost = value?.AdditionalInfo?.AvgCost == 0 ? value.ItemCost : value?.AdditionalInfo?.AvgCost,
                    Qty = parameterQty,
                    DealItemMinSalePriceCurrency = value?.ItemDealAssemblyInfo?.MinPrice == 0
                        ? new Currency { OriginalAmount = value?.Rate ?? 0 }
                        : CurrentRate == null
                            ? value?.ItemDealAssemblyInfo?.MinPrice
                            : CurrentRate.ConvertFromUsd(value?.ItemDealAssemblyInfo?.MinPrice),
                    ItemId = value?.Id,
                    CurrentItemSOPrice = value?.CurrentItemSOPrice,
                    CurrentItemSOUnitOfMeasureId = value?.CurrentItemSOUnitOfMeasureId,
                    CurrentItemSOUnitPriceUod = value?.CurrentItemSOUnitPriceUod,
                    CurrentCurrencyRateOriginalSO = value?.CurrentItemSOCurrencyRate,
                    UnitOfMeasureId = new List<long>() { value?.UnitOfMeasureId ?? 0 },
                    ItemFactoryId = value?.ManufacturerTypeOfSysCode == VendorClassType.Factory
                        ? value?.VendorId
                        : value?.Manufacturer?.LinkedFactoryId,
                    ItemManufacturerId = value?.VendorId,
                    TaxTypeOfSysCode = (value?.AdditionalInfo?.TaxCodeId == null || value?.AdditionalInfo?.TaxCodeId == 0)
                        ? compSetting.DefaultTaxRateId
                        : value.AdditionalInfo.TaxCodeId.Value,
                    AWHTaxTypeOfSysCode = value?.AWHTaxTypeOfSysCode == null || value?.AWHTaxTypeOfSysCode == 0
                        ? compSetting.DefaultWHTaxRateId
                        : value.AWHTaxTypeOfSysCode.Value,
                    ItemSalesPrice = salesItemsAdditionalInfo != null ? salesItemsAdditionalInfo.SalesPriceA : 0,
                    ItemCordobaSalePrice = salesItemsAdditionalInfo != null
                        ? salesItemsAdditionalInfo.ItemCordobaSalePrice
                        : 0,
                    ItemPoundSalePrice = salesItemsAdditionalInfo != null
                        ? salesItemsAdditionalInfo.ItemPoundSalePrice
                        : 0,
                    Barcode = snItemBarCode,
                    NSNumber = value?.NSNumber,
                    Model = value,
                    VisibilityRatePanel = visibilityRatePanel,
                    // What the rate and quantity dialog shows: the item, the line's rate and the qty.
                    ItemName = value?.Name,
                    Rate = Rate,
                    Mode = ControlMode.Edit
                }
            };

            foreach (var uom in value?.UnitOfMeasures ?? new List<SaleOrderUomHistoryShortModel>())
            {
                ((AddItemPOSInputModel)parameters["InputModel"]).UnitOfMeasureId.Add(uom.SecondaryUnitOfMeasureId);
                ((AddItemPOSInputModel)parameters["InputModel"]).UnitOfMeasureId.Add(uom.MainUnitOfMeasureId);
            }


            var popup = new DialogControl<AddItemPOSDialogResult>(typeof(RateAndQtyDialog));

            AddItemPOSDialogResult addItemDialogResult =
                await popup.ShowDialog<AddItemPOSDialogResult>((AddItemPOSInputModel)parameters["InputModel"]);

            // A null dialog result resets the unit to the item's own unit and reloads the image
            // when the selected unit differed. The quantity is passed as null, so it stays as it
            // was.
            if (addItemDialogResult is null)
            {
                if (skipRateAndQtyPopupPOS is false)
                {
                    if (SelectedUnitOfMeasure != null &&
                        SelectedUnitOfMeasure.Id != value?.UnitOfMeasureId)
                    {
                        await LoadImagesAsync(true);

                    }

                    await SetCurrentUoM(ShortModel?.UnitOfMeasureId, default,
                        true);
                }

                return true;
            }
            else
            {
                if (skipRateAndQtyPopupPOS is false)
                {
                    // The unit list is searched again from the start, taking the first 50.
                    await SearchUnitsOfMeasures(new SearchFilterModel { Skip = 0, Take = 50 });
                }
            }

            // The unit chosen in the dialog is applied with its stock reloaded. The quantity is
            // passed as null here and set from the dialog just below.
            await SetCurrentUoM(addItemDialogResult.CurrentUnitOfMeasureId, default, true);

            // The rate and quantity the dialog returns are the line's, as on the main add path.
            if (addItemDialogResult.Rate.HasValue)
                await SetRate(addItemDialogResult.Rate);

            if (addItemDialogResult.Qty.HasValue)
                Ordered = addItemDialogResult.Qty;

            // For an import, the future purchase data from the dialog is copied onto the line and
            // the flag for applying changes to child order lines is cleared.
            if (addItemDialogResult.Import)
            {
                IsExistsChildOrdersItemsForApply = false;
                ShipmentExpectedDate = addItemDialogResult.ShipmentExpectedDate;

                GetFuturePurchaseRate = addItemDialogResult.GetFuturePurchaseRate;
                FuturePurchaseRateFactoryCurrency = addItemDialogResult.FuturePurchaseRateFactoryCurrency;
                FuturePurchaseRateFactoryCurrencyId = addItemDialogResult.FuturePurchaseRateFactoryCurrencyId;
                FuturePurchaseRateSupplierCurrency = addItemDialogResult.FuturePurchaseRateSupplierCurrency;
                FuturePurchaseRateSupplierCurrencyId = addItemDialogResult.FuturePurchaseRateSupplierCurrencyId;
                FuturePurchaseRate = addItemDialogResult.FuturePurchaseRate;

                FuturePurchaseMarkup = addItemDialogResult.FuturePurchaseMarkup;

                // apply tax type from comp setting to purchase item
                if (compSetting.DefaultTaxRateId.HasValue)
                    SelectedTaxCode = value.AdditionalInfo?.TaxCode?.Type == TaxCodeType.NonTaxable
                        ? new TaxCodeDto() { Type = TaxCodeType.NonTaxable, Code = Dictionary.Exempted, Description = Dictionary.Exempted }
                        : SelectedTaxCode;

                // The withholding tax follows the same rule, keyed on the company's default
                // withholding tax rate and the item's tax code.
                if (compSetting.DefaultWHTaxRateId.HasValue)
                    WHTaxRate = value.AdditionalInfo?.TaxCode?.Type == TaxCodeType.NonTaxable
                        ? new TaxCodeDto() { Type = TaxCodeType.NonTaxable, Code = Dictionary.Exempted, Description = Dictionary.Exempted }
                        : WHTaxRate;

                // The dialog's original price is in the order's currency. It is converted back to
                // USD when a rate is held, because PriceUoD is the USD base that the rate is
                // derived from.
                PriceUoD = CurrentRate is not null
                    ? CurrentRate.ConvertToUsd(addItemDialogResult.OriginalPrice)
                    : addItemDialogResult.OriginalPrice;

                if (addItemDialogResult.NSNumber is not null)
                    NSNumber = addItemDialogResult.NSNumber;

                // An SSCC is stored only for items that are not NS-numbered; NS-numbered items
                // keep their SSCC.
                if (!value.IsNSNumber)
                {
                    SSCC = addItemDialogResult.SSCC;
                }

                ParentViewModel?.CalculateTotalAmount();
                // The rate becomes PriceUoD plus the markup, for example PriceUoD 50 with markup
                // 10 gives 55. The original rate and currency rate are left as they are, and tax
                // and amount are recalculated.
                await ApplyMarkUpAndPriceUodAsync(true, false, false, true);
            }

            return false;
        }
    }
}

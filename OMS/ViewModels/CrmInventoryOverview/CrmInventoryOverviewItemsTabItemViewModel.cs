/*
 * Wraps one inventory availability row for the items tab and exposes its DTO fields for binding,
 * while keeping derived pricing values (rate per piece, totals, net values, MSRP discount) in step
 * as the user edits. Editable setters write through to Model via SetProperty, and only when the
 * value changes do they select the row, set Changed and raise notifications for the computed
 * properties that read the edited field. Lots come either from the DTO's system lots or from
 * manual lots entered in a dialog and carried as JSON; system lots block manual editing. The
 * parent tab view model, held through a weak reference wrapper, supplies the stock cap and
 * quantity mode that decide offered and effective quantity. The methods at the end turn the
 * current values into save models and the rate to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Pricing;
using OMS.ViewModels.Core.Locators;
using MireDex.Client.Utils;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace OMS.ViewModels.CrmInventoryOverview
{
    /// <summary>
    /// Item row backed by inventory availability DTO.
    /// </summary>
    public class CrmInventoryOverviewItemsTabItemViewModel : NotificationObject<CRMInventoryItemDto>, ISelectableListItem
    {
        #region Properties
        /// <summary>
        /// Every read of ParentViewModel in this class uses ?., so a row with no parent behaves as
        /// if there is no stock cap and the parent is not in suggested-quantity mode.
        /// </summary>
        private Shared.Common.WeakReferenceEx<CrmInventoryOverviewItemsTabViewModel> _parentViewModel;
        public CrmInventoryOverviewItemsTabViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                // Each assignment builds a new wrapper around the given value, including null.
                _parentViewModel = new Shared.Common.WeakReferenceEx<CrmInventoryOverviewItemsTabViewModel>(value);
            }
        }
        /// <summary>
        /// SelectInternal writes this field directly, which skips the parent RaiseCanExecuteChanged
        /// call made by the public Selected setter.
        /// </summary>
        private bool _selected;

        #endregion
        private bool _isCatalogRemoved;

        public bool IsCatalogRemoved { get => _isCatalogRemoved; set => SetProperty(() => IsCatalogRemoved, ref _isCatalogRemoved, value); }

        /// <summary>
        /// Both the JSON setter and EditLots replace this collection rather than changing it in
        /// place, so bindings on ManualLots learn of new lots from the raised property
        /// notifications rather than from collection events.
        /// </summary>
        private ObservableCollection<LotLineDto> _manualLots = new ObservableCollection<LotLineDto>();

        public ObservableCollection<LotLineDto> ManualLots
        {
            get => _manualLots;
        }

        public string ManualLotsJson
        {
            // Returns null rather than "[]" when there are no manual lots, and drops null entries,
            // so three lines with one null serialize as a two-element array.
            get => HasManualLots ? JsonConvert.SerializeObject(_manualLots.Where(l => l != null).ToList()) : null;
            set
            {
                // Null, whitespace or the JSON literal null all give an empty list, which leaves
                // HasManualLots false; malformed JSON makes JsonConvert throw and leaves the
                // current lots unchanged.
                var lines = !string.IsNullOrWhiteSpace(value)
                    ? JsonConvert.DeserializeObject<List<LotLineDto>>(value) ?? new List<LotLineDto>()
                    : new List<LotLineDto>();
                _manualLots = new ObservableCollection<LotLineDto>(lines);
                RaisePropertyChanged(() => ManualLots);
                RaisePropertyChanged(() => ManualLotsJson);
                RaiseLotDisplayChanged();
            }
        }

        /// <summary>
        /// False when Model itself is null, so the row then counts as editable.
        /// </summary>
        public bool HasSystemLots => Model?.Lots != null && Model.Lots.Count > 0;

        /// <summary>
        /// True when <see cref="ManualLotsJson"/> has at least one lot line.
        /// </summary>
        public bool HasManualLots => _manualLots != null && _manualLots.Count > 0;

        /// <summary>
        /// Manual lots may be entered only when the DTO has no system lots; EditLots checks this
        /// again before opening its dialog.
        /// </summary>
        public bool CanEditLots => !HasSystemLots;

        /// <summary>
        /// Counts DisplayLots, so manual lots are counted when present and system lots otherwise.
        /// </summary>
        public int DisplayLotCount => DisplayLots?.Count ?? 0;

        /// <summary>
        /// Zero lots shows neither lines nor summary; one to three are listed as lines; four or
        /// more switch to the summary, e.g. five lots give "5 Lots" and "5 Expiration Dates".
        /// </summary>
        public bool ShowLotLines => DisplayLotCount >= 1 && DisplayLotCount <= 3;

        public bool ShowLotSummary => DisplayLotCount > 3;

        public string LotSummaryText => $"{DisplayLotCount} Lots";

        public string ExpirationSummaryText => $"{DisplayLotCount} Expiration Dates";

        /// <summary>
        /// None of these properties has a setter that could notify on its own; all are derived from
        /// _manualLots or Model.Lots, so this must run after every replacement of the manual lots.
        /// </summary>
        private void RaiseLotDisplayChanged()
        {
            RaisePropertyChanged(() => HasManualLots);
            RaisePropertyChanged(() => HasSystemLots);
            RaisePropertyChanged(() => CanEditLots);
            RaisePropertyChanged(() => DisplayLots);
            RaisePropertyChanged(() => DisplayLotCount);
            RaisePropertyChanged(() => ShowLotLines);
            RaisePropertyChanged(() => ShowLotSummary);
            RaisePropertyChanged(() => LotSummaryText);
            RaisePropertyChanged(() => ExpirationSummaryText);
        }

        public SimpleAsyncDelegateCommand ViewLotsCommand
        {
            get
            {
                return GetAsyncCommand(() => ViewLotsCommand, ViewLots);
            }
        }

        public SimpleAsyncDelegateCommand EditLotsCommand
        {
            get
            {
                return GetAsyncCommand(() => EditLotsCommand, EditLots);
            }
        }

        private async Task ViewLots()
        {
            // The dialog input goes into the resolved ViewParams under "InputModel" before the
            // window is created; the dialog's result is ignored because viewing changes nothing.
            var viewParams = DependencyLocatorBase.Resolve<ViewParams>();
            viewParams["InputModel"] = new LotDetailsInput
            {
                ItemName = Name,
                Lots = DisplayLots,
            };

            await new DialogControl<object>(typeof(LotDetailsWindow)).ShowDialog<object>();
        }

        private async Task EditLots()
        {
            // Guards the command when the row has system lots, since manual lots are then never
            // used for display.
            if (!CanEditLots)
            {
                return;
            }

            var viewParams = DependencyLocatorBase.Resolve<ViewParams>();
            // Existing is the live collection, not a copy.
            viewParams["InputModel"] = new EditLotsInput
            {
                ItemName = Name,
                Existing = _manualLots,
            };

            var result = await new DialogControl<IList<LotLineDto>>(typeof(EditLotsWindow)).ShowDialog<object>(null, "Enter Lots");
            // A null result keeps the current manual lots. An empty list clears them, so
            // DisplayLots falls back to Model.Lots.
            if (result == null)
            {
                return;
            }

            // Copies the returned lines into a new collection and raises the same notifications as
            // the ManualLotsJson setter, so JSON, display and edit state stay consistent.
            _manualLots = new ObservableCollection<LotLineDto>(result);
            RaisePropertyChanged(() => ManualLots);
            RaisePropertyChanged(() => ManualLotsJson);
            RaiseLotDisplayChanged();
        }

        #region Model Properties
        public long? Id
        {
            get { return Model.Id; }
            set
            {
                SetProperty(() => this.Id, () => this.Model.Id, Model, value);
            }
        }

        public long? ImageId
        {
            get { return Model.ImageId; }
        }

        public string Name
        {
            get { return Model.Name; }
        }

        public string Description
        {
            get { return Model.Description; }
        }

        public IList<NameDto> ExpirationLots
        {
            get { return Model.ExpirationLots; }
        }

        /// <summary>
        /// Lots shown in the UI: manual entries when set, otherwise system lots from the API.
        /// </summary>
        public IList<LotLineDto> DisplayLots
        {
            // Manual lots win whenever at least one exists; otherwise the system lots, which are
            // null if Model is null.
            get { return HasManualLots ? _manualLots : Model?.Lots; }
        }

        public decimal? CasePrice
        {
            get { return Model.CasePrice; }
            set
            {
                // Marks the price as user-edited, which makes BuildCatalogLineAsEntered send
                // CasePrice and lets ResolveSavedOfferRate fall back to it.
                if (SetProperty(() => this.CasePrice, () => this.Model.CasePrice, Model, value))
                {
                    SelectInternal(true);
                    Changed = true;
                    PriceChanged = true;
                    RaisePropertyChanged(() => MSRPDiscountPercent);
                }
            }
        }

        /// <summary>True after the user explicitly changes Case $ PRICE.</summary>
        public bool PriceChanged { get; set; }

        /// <summary>Case price from inventory/API when the row was loaded.</summary>
        public decimal? OriginalCasePrice { get; private set; }

        /// <summary>
        /// Updates displayed case price without marking the row dirty or flagging price as user-edited.
        /// </summary>
        public void SetPriceInternal(decimal? value)
        {
            // Writes Model directly, so the row is not selected and not marked Changed, and any
            // earlier user edit flag is cleared.
            Model.CasePrice = value;
            PriceChanged = false;
            RaisePropertyChanged(() => CasePrice);
            RaisePropertyChanged(() => MSRPDiscountPercent);
        }

        /// <summary>Call after inventory rows are loaded so <see cref="OriginalCasePrice"/> matches the saved price.</summary>
        public void CaptureOriginalPrice()
        {
            // Resets PriceChanged so a freshly loaded row does not count as having an edited
            // price.
            OriginalCasePrice = Model?.CasePrice;
            PriceChanged = false;
        }

        public decimal? UnitPrice
        {
            get { return Model.UnitPrice; }
        }

        public decimal? UnitsAvailable
        {
            get { return Model.UnitsAvailable; }
        }

        public decimal? Margin
        {
            get { return Model.Margin; }
        }

        public decimal? Available
        {
            get { return Model.Available; }
        }

        public decimal? InStock
        {
            get { return Model.InStock; }
        }

        public decimal? QuantityOnPo
        {
            get { return Model.QuantityOnPo; }
        }

        public decimal? TotalQuantity
        {
            get
            {
                // Null amounts count as zero, e.g. Available 10 and QuantityOnPo null give 10.
                return Model.Available.GetValueOrDefault() + Model.QuantityOnPo.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Offer quantity: user override when set, otherwise capped full availability for the limit-in-stock rule.
        /// </summary>
        public decimal? OfferedQuantity
        {
            get
            {
                // Any non-null override wins, including zero; only a null override falls back to
                // the calculated value.
                return _offeredQuantityOverride ?? CalculatedOfferedQuantity;
            }
        }

        private decimal? _offeredQuantityOverride;

        public decimal? OfferedQuantityOverride => _offeredQuantityOverride;

        public decimal? CalculatedOfferedQuantity
        {
            get
            {
                // Example: Available 40 plus QuantityOnPo 20 gives 60; a parent cap of 25 gives
                // 25, a negative cap clamps to 0 and gives 0, and no parent or no cap gives 60.
                var baseQty = Model.Available.GetValueOrDefault() + Model.QuantityOnPo.GetValueOrDefault();
                var cap = ParentViewModel?.LimitInStockQty;
                return cap.HasValue ? Math.Min(baseQty, Math.Max(cap.Value, 0)) : baseQty;
            }
        }

        /// <summary>Sets offered quantity without marking the row dirty or changing selection.</summary>
        public void SetOfferedQuantityOverrideInternal(decimal? value)
        {
            // Leaves Changed and Selected alone and refreshes only the quantity-driven totals.
            _offeredQuantityOverride = value;
            RaisePropertyChanged(() => OfferedQuantity);
            RaisePropertyChanged(() => OfferedQuantityOverride);
            RaisePropertyChanged(() => EffectiveQuantity);
            RaisePropertyChanged(() => TotalAmount);
            RaisePropertyChanged(() => TotalNetValue);
        }

        public string UnitOfMeasureAbbreviation
        {
            get { return Model.UnitOfMeasureAbbreviation; }
        }

        public string MPNumber
        {
            get { return Model.MPNumber; }
        }

        public string UPC
        {
            get { return Model.UPC; }
        }

        public decimal? Cost
        {
            get { return Model.Cost; }
            set
            {
                // Cost feeds TotalCost, NetValue, NetPercent and TotalNetValue, so all four are
                // raised after a change.
                if (SetProperty(() => this.Cost, () => this.Model.Cost, Model, value))
                {
                    SelectInternal(true);
                    Changed = true;
                    // Update dependent properties
                    RaisePropertyChanged(() => TotalCost);
                    RaisePropertyChanged(() => NetValue);
                    RaisePropertyChanged(() => NetPercent);
                    RaisePropertyChanged(() => TotalNetValue);
                }
            }
        }

        public decimal? LandedCost
        {
            get { return Model.LandedCost; }
        }

        public decimal? TotalCost
        {
            get
            {
                // Null cost parts count as zero, e.g. Cost 8 and LandedCost null give 8.
                return Model.Cost.GetValueOrDefault() + Model.LandedCost.GetValueOrDefault();
            }
        }

        public decimal? MSRP
        {
            get { return Model.MSRP; }
            set
            {
                if (SetProperty(() => MSRP, () => this.Model.MSRP, Model, value))
                {
                    SelectInternal(true);
                    Changed = true;
                    MsrpChanged = true;
                    RaisePropertyChanged(() => MSRPDiscountPercent);
                }
            }
        }

        public decimal? MSRPDiscountPercent
        {
            get
            {
                // A missing or non-positive MSRP yields 0, while a positive MSRP with no positive
                // suggested price yields null, so the two cases can be told apart.
                var msrp = Model.MSRP ?? 0;
                if (msrp <= 0)
                {
                    return 0m;
                }

                if (SuggestedPrice <= 0)
                {
                    return null;
                }

                return OfferSheetPricingMath.MsrpDiscountPercent(msrp, SuggestedPrice);
            }
        }

        public DateTime DateCreated
        {
            get { return Model.DateCreated; }
        }

        public DateTime? LastReceiveDate
        {
            get { return Model.LastReceiveDate; }
        }

        public IList<NameDto> Brands
        {
            get { return Model.Brands; }
        }

        public IList<NameDto> Categories
        {
            get { return Model.Categories; }
        }

        /// <summary>
        /// The item's expiration lots as one text for the Lot column.
        /// </summary>
        public string Lot => ExpirationLots == null ? null : string.Join(", ", ExpirationLots.Select(x => x.Name));

        /// <summary>
        /// The item's categories as one text for the Category column.
        /// </summary>
        public string Category => Categories == null ? null : string.Join(", ", Categories.Select(x => x.Name));

        /// <summary>
        /// The item's brands as one text for the Brand column.
        /// </summary>
        public string Brand => Brands == null ? null : string.Join(", ", Brands.Select(x => x.Name));

        /// <summary>
        /// The unit rate of the item, shown in the Rate column.
        /// </summary>
        public decimal? Rate => UnitPrice;

        public decimal? SuggestedQty
        {
            get { return Model.SuggestedQty; }
            set
            {
                // Changing quantity recomputes the price from rate per piece times case pack, e.g.
                // 2 × 12 gives SuggestedPrice 24, and then rate per piece from that price.
                if (SetProperty(() => SuggestedQty, () => Model.SuggestedQty, Model, value))
                {
                    SelectInternal(true);
                    //Recompute logic for dependent properties
                    CalculateRate();
                    CalculateCasePack();
                    CalculateRatePerPiece();
                    RaisePropertyChanged(() => EffectiveQuantity);
                    Changed = true;
                }
            }
        }

        public decimal? CasePack
        {
            get { return Model.CasePack; }
            set
            {
                // With RatePerPiece 2 and a new CasePack of 6, CalculateRate sets the price to 12
                // and CalculateRatePerPiece sets rate per piece back to 12 / 6 = 2.
                if (SetProperty(() => CasePack, () => Model.CasePack, Model, value))
                {
                    SelectInternal(true);
                    //Recompute logic for dependent properties
                    CalculateRate();
                    CalculateRatePerPiece();
                    Changed = true;
                }
            }
        }

        public decimal? RatePerPiece
        {
            get { return Model.RatePerPiece; }
            set
            {
                // The new rate per piece times the case pack becomes the suggested price, e.g. 1.5
                // × 12 = 18.
                if (SetProperty(() => RatePerPiece, () => Model.RatePerPiece, Model, value))
                {
                    SelectInternal(true);
                    //Recompute logic for dependent properties
                    CalculateCasePack();
                    CalculateRate();
                    Changed = true;
                }
            }
        }

        public decimal NetValue
        {
            get
            {
                var cost = Cost.HasValue ? Cost.Value : 0;
                // Per-case margin in money: the suggested price minus cost, with null cost as
                // zero, e.g. 24 − 18 = 6, rounded by RoundHelper.RoundTotal.
                return RoundHelper.RoundTotal(SuggestedPrice - cost);
            }
        }

        public decimal? EffectiveQuantity
        {
            // With no parent, IsSuggestedQuantityMode is false, so the offered quantity is used.
            get => IsSuggestedQuantityMode ? SuggestedQty : OfferedQuantity;
        }

        /// <summary>
        /// Virtual so a derived row can decide the quantity mode without a parent.
        /// </summary>
        protected virtual bool IsSuggestedQuantityMode => ParentViewModel?.IsSuggestedQuantityMode ?? false;

        public decimal TotalAmount
        {
            get
            {
                // A null quantity counts as zero, e.g. quantity 10 at price 3.5 gives 35.
                var q = EffectiveQuantity.GetValueOrDefault();
                return RoundHelper.RoundTotal(q * SuggestedPrice);
            }
        }

        public decimal NetPercent
        {
            get
            {
                // Quantity defaults to 1 when unset. The rounded total is divided back by the
                // absolute quantity to get the billed unit price that goes to CalculateMargin;
                // quantity 0 gives a billed price of 0.
                var q = SuggestedQty.HasValue ? SuggestedQty.Value : 1m;
                var total = RoundHelper.RoundTotal(q * SuggestedPrice);
                var quantity = Math.Abs(SuggestedQty.GetValueOrDefault(1m));
                var billed = quantity > 0m ? total / quantity : 0m;
                var percent = CustomerPriceHelper.CalculateMargin(billed, Cost);
                return RoundHelper.RoundRate(percent);
            }
        }

        public decimal TotalNetValue
        {
            get
            {
                // Unlike TotalAmount, a null quantity counts as 1 here, e.g. quantity 5, price 20
                // and cost 12 give 100 − 60 = 40.
                var q = EffectiveQuantity.GetValueOrDefault(1m);
                var cost = Cost.HasValue ? Cost.Value : 0;
                var total = RoundHelper.RoundTotal(q * SuggestedPrice);
                return RoundHelper.RoundTotal(total - cost * q);
            }
        }

        public decimal SuggestedPrice
        {
            get { return Model.SuggestedPrice ?? 0m; }
            set
            {
                // The setter takes a non-null decimal, so a value written here replaces any null
                // in the model. Rate per piece is then recomputed, e.g. 24 over case pack 12 gives
                // 2.
                if (SetProperty(() => SuggestedPrice, () => Model.SuggestedPrice, Model, value))
                {
                    SelectInternal(true);
                    // Recalculate dependent properties
                    CalculateRatePerPiece();
                    CalculateCasePack();
                    RaisePropertyChanged(() => MSRPDiscountPercent);
                    RaisePropertyChanged(() => IsOfferRateMissing);
                    Changed = true;
                }
            }
        }

        /// <summary>
        /// A null model price reads as 0 through SuggestedPrice, so it also counts as missing.
        /// </summary>
        public bool IsOfferRateMissing => SuggestedPrice <= 0m;

        public decimal? LastCustomerPrice
        {
            get { return Model.LastCustomerPrice; }
        }

        public bool Changed
        {
            get;
            set;
        }

        public bool MsrpChanged
        {
            get;
            set;
        }

        /// <summary>
        /// RaiseCanExecuteChanged runs on every assignment, even when the value is unchanged, so
        /// the parent re-evaluates its commands each time.
        /// </summary>
        public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.RaiseCanExecuteChanged(); } }

        /// <summary>
        /// Used by the editing setters to select the row without the parent command refresh that
        /// the public setter makes.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
        #endregion
        #region Methods
        private void CalculateRate()
        {
            // If either RatePerPiece or CasePack is null, the product is null and SuggestedPrice
            // then reads as 0.
            Model.SuggestedPrice = RatePerPiece * CasePack;
            RaisePropertyChanged(() => TotalAmount);
            RaisePropertyChanged(() => SuggestedQty);
            RaisePropertyChanged(() => SuggestedPrice);
            RaisePropertyChanged(() => NetPercent);
            RaisePropertyChanged(() => NetValue);
            RaisePropertyChanged(() => TotalNetValue);
            RaisePropertyChanged(() => MSRPDiscountPercent);
            RaisePropertyChanged(() => IsOfferRateMissing);
        }

        private void CalculateCasePack()
        {
        }

        private void CalculateRatePerPiece()
        {
            // Skips a zero case pack to avoid dividing by zero; a null case pack compares unequal
            // to 0, so it continues and stores a null rate per piece.
            if (CasePack == 0) return;
            Model.RatePerPiece = SuggestedPrice / CasePack;
            RaisePropertyChanged(() => RatePerPiece);
            RaisePropertyChanged(() => TotalAmount);
            RaisePropertyChanged(() => SuggestedQty);
            RaisePropertyChanged(() => SuggestedPrice);
            RaisePropertyChanged(() => NetPercent);
            RaisePropertyChanged(() => NetValue);
            RaisePropertyChanged(() => TotalNetValue);
        }

        #endregion

        /// <summary>
        /// Catalog line for offer save. <see cref="CreateOfferCatalogLineModel.Rate"/> is SUGGESTED PRICE only;
        /// case price is stored separately when <see cref="PriceChanged"/> is true.
        /// </summary>
        public CreateOfferCatalogLineModel BuildCatalogLineAsEntered()
        {
            // Id.Value throws InvalidOperationException when Id is null. Price is sent only for a
            // user-edited case price and is null otherwise, so a loaded case price is not saved as
            // an override.
            var line = new CreateOfferCatalogLineModel
            {
                ItemId = Id.Value,
                Cost = Cost,
                LandedCost = LandedCost,
                MSRP = MSRP,
                ManualLotsJson = ManualLotsJson,
                Rate = SuggestedPrice,
                Price = PriceChanged ? CasePrice : null,
                OfferedQuantity = OfferedQuantity,
            };

            return line;
        }

        /// <summary>Lightweight rate snapshot for save validation (entered vs displayed).</summary>
        public OMS.ViewModels.CrmInventoryOverview.Models.CreateCatalogRateOption BuildRateOption()
        {
            // Pairs the entered suggested price with the displayed case price for the same item;
            // Id.Value throws if Id is null.
            return new OMS.ViewModels.CrmInventoryOverview.Models.CreateCatalogRateOption
            {
                ItemId = Id.Value,
                EnteredRate = SuggestedPrice,
                DisplayedPrice = CasePrice,
            };
        }

        /// <summary>
        /// Offer save rate: SUGGESTED PRICE when positive; otherwise CASE PRICE only if the rep edited it.
        /// Zero suggested price never falls back to the displayed/inherited case price.
        /// </summary>
        public decimal? ResolveSavedOfferRate()
        {
            // Example: suggested 15 returns 15; suggested 0 with no price edit returns 0;
            // suggested 0 with an edited case price of 30 returns 30; an edited case price that is
            // null or 0 returns 0. A negative suggested price is also returned as-is on the
            // fallback paths.
            var entered = SuggestedPrice;
            if (entered > 0m)
            {
                return entered;
            }

            if (!PriceChanged)
            {
                return entered;
            }

            var displayed = CasePrice;
            if (displayed.HasValue && displayed.Value > 0m)
            {
                return displayed;
            }

            return entered;
        }
    }
}

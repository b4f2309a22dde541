/*
 * Backs one ship-order row in the bulk pallet-assignment list as a selectable, editable item. Most
 * properties read straight from the BulkAssignPalletItemModel, while the quantity, pallet and
 * linked-order setters write back into it and raise change notifications. Increase and Decrease
 * move the case and unit counts together when a case size is known, and GetFullQty and IsZeroQty
 * read those counts back. Selection is stored locally and reported to a parent list, and
 * initialization turns the model's image id into a URL through the app config.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Tags;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.Pallet
{
    public class BulkAssignPalletItemViewModel : EditViewModel<BulkAssignPalletItemModel>, ISelectableItemViewModel
    {
        private readonly IAppConfig _appConfig;
        private bool _selected;
        /// <summary>
        /// The parent list is kept in a WeakReferenceEx rather than a plain field. The getter
        /// yields null while no parent has been set.
        /// </summary>
        private WeakReferenceEx<ISelectableListViewModel> _parentViewModel;
        private string _imageUrl;

        public BulkAssignPalletItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            IAppConfig appConfig) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _appConfig = appConfig;
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }
        /// <summary>
        /// Setting this public property also calls the parent's SelectionChanged. The interface
        /// setter below only stores the value and raises the notification, so the parent can change
        /// a row without getting that callback.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelected(value); ParentViewModel?.SelectionChanged(); } }
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelected(value); }
        public ISelectableListViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<ISelectableListViewModel>(value); }

        public long ShipOrderItemId => Model.ShipOrderItemId;

        public long ShipOrderId => Model.ShipOrderId;
        public NameDto ShipOrder => new NameDto { Id = ShipOrderId, BusinessObjectType = BusinessObjectType.ShipOrder, Name = ShipOrderNumber };

        public string ShipOrderNumber => Model.ShipOrderNumber;

        public long CustomerId => Model.CustomerId;

        public string CustomerName => Model.CustomerName;

        public long? ItemId => Model.ItemId;

        public string ItemName => Model.ItemName;

        public string ItemDescription => Model.ItemDescription;

        public string SkuBarcode => Model.SkuBarcode;

        public string UpcBarcode => Model.UpcBarcode;

        public string BarcodeForPrint => Model.BarcodeForPrint;

        public string ManufacturerPartNumber => Model.ManufacturerPartNumber;

        public decimal? UnitPerCase => Model.UnitPerCase;

        public string Brand => Model.Brand;

        public bool CanCreateLabel => Model.CanCreateLabel;
        public IList<OrderTagDto> Tags => Model.Tags;
        public decimal? CasesQty
        {
            get => Model.CasesQty;
            set
            {
                Model.CasesQty = value;
                RaisePropertyChanged(() => CasesQty);
            }
        }
        public decimal? TotalQty
        {
            get => Model.TotalQty;
            set
            {
                Model.TotalQty = value;
                RaisePropertyChanged(() => TotalQty);
            }
        }
        public long? PalletId
        {
            get => Model.PalletId;
            set
            {
                Model.PalletId = value;
                RaisePropertyChanged(() => PalletId);
            }
        }

        public bool IsLinkedOrder
        {
            get => Model.IsLinkedOrder;
            set
            {
                Model.IsLinkedOrder = value;
                RaisePropertyChanged(() => IsLinkedOrder);
            }
        }

        /// <summary>
        /// Returns true only when both counts are zero or null. For example, CasesQty 0 with
        /// TotalQty null gives true, while CasesQty 2 gives false without TotalQty being read.
        /// </summary>
        public bool IsZeroQty()
        {
            var totalQty = CasesQty.GetValueOrDefault(0);
            if (totalQty != 0)
            {
                return false;
            }

            totalQty = TotalQty.GetValueOrDefault(0);
            return totalQty == 0;
        }

        /// <summary>
        /// With cases shown and a positive UnitPerCase, both counts move: with UnitPerCase 12,
        /// showCases true and an increase of 2, CasesQty gains 2 and TotalQty gains 24. Otherwise
        /// only TotalQty changes. A null count stays null, because lifted decimal addition yields
        /// null.
        /// </summary>
        public void Increase(bool showCases, decimal increaseQty)
        {
            if (showCases && UnitPerCase.HasValue && UnitPerCase > 0)
            {
                CasesQty += increaseQty;
                TotalQty += UnitPerCase.Value * increaseQty;
            }
            else
            {
                TotalQty += increaseQty;
            }
        }

        public void Decrease(bool showCases, decimal decreaseQty)
        {
            if (showCases && UnitPerCase.HasValue && UnitPerCase > 0)
            {
                CasesQty -= decreaseQty;
                // The unit amount is cut toward zero at six decimal places before it is
                // subtracted. For example, UnitPerCase 0.3333333 and 1 case removes 0.333333
                // units.
                TotalQty -= Math.Round(UnitPerCase.Value * decreaseQty, 6, MidpointRounding.ToZero);
            }
            else
            {
                TotalQty -= decreaseQty;
            }
        }

        /// <summary>
        /// Returns cases when showCases is set and UnitPerCase has any value, and units otherwise.
        /// A null count reads as 0.
        /// </summary>
        public decimal GetFullQty(bool showCases)
        {
            if (showCases && UnitPerCase.HasValue)
            {
                return CasesQty ?? 0.0m;
            }

            return TotalQty ?? 0.0m;
        }

        public void SetSelected(bool selected)
        {
            _selected = selected;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// After the base setup, ImageId is resolved into ImageUrl through IAppConfig.GetFileUrl.
        /// Without an image id, ImageUrl stays unset. The base result is not passed on, and this
        /// method reports true.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            if (ImageId.HasValue)
            {
                var imageUrlFromImageId = _appConfig.GetFileUrl(ImageId.Value);
                ImageUrl = imageUrlFromImageId;
            }

            return true;
        }

        /// <summary>
        /// Takes the first non-empty value in the order BarcodeForPrint, SkuBarcode, UpcBarcode.
        /// For example, BarcodeForPrint "" with SkuBarcode "A1" returns "A1". If the first two are
        /// null or empty, UpcBarcode is returned as is, even when it is null or empty.
        /// </summary>
        public string GetPrintBarcode()
        {
            if (!string.IsNullOrEmpty(BarcodeForPrint))
            {
                return BarcodeForPrint;
            }

            if (!string.IsNullOrEmpty(SkuBarcode))
            {
                return SkuBarcode;
            }

            return UpcBarcode;
        }

        public long? ImageId => Model.ImageId;
    }
}

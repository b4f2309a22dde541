/*
 * Wraps one item-sold-history DTO as a selectable list row. Most properties read straight through
 * to the wrapped model, and only Id is written back to it. The selection flag is kept in the row
 * itself, and a parent report view model can be attached.
 */
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.ItemSoldHistoryReport
{
    public class ItemSoldHistoryReportItemViewModel : NotificationObject<ItemSoldHistoryListItemDto>
        , IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        #region  _ParentViewModel

        /// <summary>
        /// Holds the parent wrapped in WeakReferenceEx. The getter returns null until a parent is
        /// assigned, because the ?. stops at the unset field. Each set replaces the wrapper with a
        /// new one.
        /// </summary>
        WeakReferenceEx<ItemSoldHistoryReportViewModel> _parentViewModel;
        public ItemSoldHistoryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemSoldHistoryReportViewModel>(value);
        }

        #endregion

        #region Id

        public long? Id
        {
            get => Model.Id;
            // The write goes through SetProperty with Model as the target, so the new Id is stored
            // on the DTO itself rather than in a field here.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }
        public string Upc => Model.UPC;
        public string Name => Model.Name;
        public string Description => Model.Description;
        /// <summary>
        /// Some names differ from the DTO fields: SoldQty reads Ordered, and ShippingCharge,
        /// Commission and ShippingCost read the TotalChannel* fields.
        /// </summary>
        public decimal? SoldQty => Model.Ordered;
        public decimal? ReturnQty => Model.ReturnQty;
        /// <summary>
        /// TotalSold is the only non-nullable numeric column in this row.
        /// </summary>
        public decimal TotalSold => Model.TotalSold;
        public decimal? Rate => Model.Rate;
        public decimal? SellingPrice => Model.SellingPrice;
        public decimal? DiscountAmount => Model.DiscountAmount;
        public decimal? Amount => Model.Amount;
        public decimal? TotalSales => Model.TotalSales;
        public string CustomerName => Model.CustomerName;
        public string WarehouseName => Model.WarehouseName;
        public string ManufacturerPartNumber => Model.ManufacturerPartNumber;
        public decimal? ShippingCharge => Model.TotalChannelShippingCharge;
        public decimal? TotalCost => Model.TotalCost;
        public decimal? AvgCogs => Model.AvgCOGS;
        public decimal? TotalCOGS => Model.TotalCOGS;
        public decimal? AvgLandedCost => Model.AvgLandedCost;
        public decimal? LandedCost => Model.LandedCost;
        public decimal? Commission => Model.TotalChannelCommission;
        public decimal? ShippingCost => Model.TotalChannelShippingCost;
        public decimal? OtherCost => Model.OtherCost;
        public decimal? Cost => Model.Cost;
        public decimal? GrossMargin => Model.GrossMargin;
        public decimal? GrossMarginPercent => Model.GrossMarginPercent;
        /// <summary>
        /// These return the model's own list instances, so changes made through them alter the
        /// DTO's lists.
        /// </summary>
        public List<Models.Shared.Base.NameDto> ItemClasses => Model.ItemClasses;   
        public List<Models.Shared.Base.NameDto> Brands => Model.Brands;
        public List<Models.Shared.Base.NameDto> Categories => Model.Categories;
        public string DepartmentName => Model.DepartmentName;

        #endregion

        #region Selected

        /// <summary>
        /// Selection lives only in this view model and is never copied to the DTO.
        /// </summary>
        bool _selected;
        public bool Selected => _selected;

        /// <summary>
        /// Assigns the value and raises the Selected notification without comparing it to the old
        /// value, so setting the same value still notifies.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false);
        } 

        /// <summary>
        /// This explicit interface setter lets list code change selection while the public Selected
        /// stays read-only. Both routes go through SetSelection.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
            #endregion
    }
}

/*
 * Row view model for the not-reserved-quantity item report, wrapping an ItemNotReservedQtyDto. It
 * lets a list show and select the item. Almost every property passes a model field straight
 * through as read-only. Customers turns the comma-separated CustomerName into a list of names.
 * Selection is changed only through SetSelection, which callers reach either directly or via the
 * ISelectableItemViewModel interface, so every change raises a notification. The parent report
 * view model is kept in a WeakReferenceEx.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports
{
    public class ItemNotReservedQtyItemViewModel : NotificationObject<ItemNotReservedQtyDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        /// <summary>
        /// The getter returns the wrapper's Target, or null if no parent was ever set.
        /// </summary>
        private WeakReferenceEx<ItemNotReservedQtyViewModel> _parentViewModel;
        private bool _selected;
        public ItemNotReservedQtyViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<ItemNotReservedQtyViewModel>(value);
            }
        }
        public long? Id
        {
            get
            {
                return Model.Id;
            }
            set
            {
                // Id is the only property that writes back into the model. SetProperty updates
                // Model.Id and raises the notification.
                SetProperty(() => Id, () => Model.Id, Model, value);
            }
        }
        public string Upc
        {
            get
            {
                return Model.UPC;
            }
        }
        public string Name
        {
            get
            {
                return Model.Name;
            }
        }
        public string Description
        {
            get
            {
                return Model.Description;
            }
        }

        public decimal? NotReservedQty
        {
            get
            {
                return Model.NotReservedQty;
            }
        }

        public decimal? IncomingPO
        {
            get
            {
                return Model.IncomingPO;
            }
        }
        public decimal? InTransitQty
        {
            get
            {
                return Model.InTransitQty;
            }
        }
        public decimal? AvailableInStock
        {
            get
            {
                return Model.AvailableInStock;
            }
        }
        public decimal? Rate
        {
            get
            {
                return Model.Rate;
            }
        }
        public decimal? SellingPrice
        {
            get
            {
                return Model.SellingPrice;
            }
        }
        public decimal? DiscountAmount
        {
            get
            {
                return Model.DiscountAmount;
            }
        }
        public decimal? Amount
        {
            get
            {
                return Model.Amount;
            }
        }
        public decimal? TotalSales
        {
            get
            {
                return Model.TotalSales;
            }
        }
        public string CustomerName
        {
            get
            {
                return Model.CustomerName;
            }
        }
          /// <summary>
          /// A new list is built on every read. For example, "A,B" gives two NameDto entries named
          /// "A" and "B". Entries are not trimmed, so "A, B" keeps a leading space on " B". Null or
          /// empty text gives an empty list.
          /// </summary>
          public IList<NameDto> Customers
        {
            get
            {
                if (string.IsNullOrEmpty(Model.CustomerName))
                {
                    return new List<NameDto>();
                }

                return Model.CustomerName.Split(",").Select(x => new NameDto() { Name = x }).ToList();
            }

        }
        public string WarehouseName
        {
            get
            {
                return Model.WarehouseName;
            }
        }
        public string ManufacturerPartNumber
        {
            get
            {
                return Model.ManufacturerPartNumber;
            }
        }

        /// <summary>
        /// Read-only to ordinary callers, so every change goes through SetSelection and raises the
        /// notification.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _selected;
            }
        }

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Explicit interface implementation, so code holding an ISelectableItemViewModel can set
        /// selection, still routed through SetSelection.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}

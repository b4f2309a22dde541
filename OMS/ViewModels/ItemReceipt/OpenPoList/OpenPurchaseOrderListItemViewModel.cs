/*
 * One row of the open purchase order list. The constructor copies the list model's fields, mostly
 * into backing fields exposed read-only. It keeps a link to the owning list and uses the list's
 * vendor filter to decide whether the row can be selected. Each selection change notifies the
 * parent so it can re-evaluate its commands. UpdateCanSelect applies the vendor rule again for a
 * given vendor id and clears the selection of a row that no longer matches.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.ItemReceipt;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Domain.Models.PurchaseOrders;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.ItemReceipt.OpenPoList
{
    public class OpenPurchaseOrderListItemViewModel : NotificationObject, IBaseListItemModel, IIdModel
    {
        #region fields

        private string _poNumber;

        private string _vendorPONumber;

        private DateTime? _poDate;

        private DateTime? _expectedDate;

        private string _vendorName;

        private decimal _amount;

        private decimal? _paidAmount;

        private decimal? _openBalance;

        private CostChangeIndicator _costChangeIndicator;

        private bool _selected;

        private bool _canSelect;

        /// <summary>
        /// Link to the owning list, wrapped in WeakReferenceEx; ParentViewModel returns null until
        /// one is assigned.
        /// </summary>
        private WeakReferenceEx<OpenPOListViewModel> _parentViewModel;

        private ItemReceiptStatus _receiptStatus;

        private PurchaseOrderStatus _poStatus;

        private IList<NameSltDto> _containerLoadOrders;
        #endregion

        /// <summary>
        /// parent must not be null, since its VendorId is read at the end of the constructor.
        /// </summary>
        public OpenPurchaseOrderListItemViewModel(OpenPurchaseOrderListItemModel model, OpenPOListViewModel parent)
        {
            Id = model.Id;
            VendorId = model.VendorId;
            _poNumber = model.PONumber;
            _poStatus = model.PoStatus;
            _vendorPONumber = model.VendorPONumber;
            _poDate = model.PODate;
            _expectedDate = model.ExpectedDate;
            _vendorName = model.VendorName;
            _amount = model.Amount;
            _paidAmount = model.PaidAmount;
            _openBalance = model.OpenBalance;
            Brands = model.Brands;
            Categories = model.Categories;
            _receiptStatus = model.ReceiptStatus;
            LinkedDocuments = model.LinkedDocuments;
            Customers = model.Customers;
            CustomerDisplayNames = model.CustomerDisplayNames;
            Consignment = model.Consignment;
            ContainerLoadOrders = model.ContainerLoadOrders;

            ParentViewModel = parent;
            CreatedBy = model.CreatedBy;
            CostChangeIndicator = model.CostChangeIndicator;

            // A row can be picked when the list has no vendor set or the PO belongs to that
            // vendor; with list vendor 7, a PO of vendor 9 cannot be selected.
            CanSelect = parent.VendorId == null || VendorId == parent.VendorId;
        }

        #region properies

        public OpenPOListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<OpenPOListViewModel>(value);
        }

        public long? Id { get; set; }

        public long VendorId { get; set; }

        public string PONumber => _poNumber;

        public string VendorPONumber => _vendorPONumber;

        public PurchaseOrderStatus PoStatus => _poStatus;

        public DateTime? PODate => _poDate;

        public DateTime? ExpectedDate => _expectedDate;

        public string VendorName => _vendorName;

        public decimal Amount => _amount;

        public decimal? PaidAmount => _paidAmount;

        public IList<NameSltDto> ContainerLoadOrders
        {
            get => _containerLoadOrders;
            set
            {
                _containerLoadOrders = value;
                RaisePropertyChanged(nameof(ContainerLoadOrders));
            }
        }

        public decimal? OpenBalance => _openBalance;

        public ItemReceiptStatus ReceiptStatus => _receiptStatus;

        /// <summary>
        /// Unlike most copied values, CostChangeIndicator and ContainerLoadOrders are settable and
        /// raise change notification when assigned.
        /// </summary>
        public CostChangeIndicator CostChangeIndicator
        {
            get => _costChangeIndicator;
            set
            {
                _costChangeIndicator = value;
                RaisePropertyChanged(nameof(CostChangeIndicator));
            }
        }

        /// <summary>
        /// Not filled by the constructor, so it stays null until assigned elsewhere.
        /// </summary>
        public DraftItemReceiptShortInfo DraftItemReceiptShortInfo { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public IList<NameDto> LinkedDocuments { get; set; }

        public IList<NameDto> Customers { get; set; }

        public string CustomerDisplayNames { get; set; }

        public bool Consignment { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// Every assignment, even of the same value, raises notification and asks the parent, if
        /// any, to refresh command availability.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RaisePropertyChanged(nameof(Selected));
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }

        public bool CanSelect
        {
            get => _canSelect;
            set
            {
                _canSelect = value;
                RaisePropertyChanged(nameof(CanSelect));
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Same rule as in the constructor, applied to a new vendor id. A selected row that can no
        /// longer be selected is deselected, while an unselected row never becomes selected here.
        /// </summary>
        public void UpdateCanSelect(long? vendorId)
        {
            CanSelect = vendorId == null || VendorId == vendorId;
            Selected = Selected && CanSelect;
        }
        #endregion
    }
}

/*
 * Wraps one inventory count request record as a list row, exposing its fields as read-only
 * properties and two commands that open a related order or document through the navigation helper.
 * Selection state lives in the row; changing it raises the change notification and asks the parent
 * list to re-check its commands. That re-check only happens once ParentViewModel has been
 * assigned.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item.InventoryCountRequest;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Item.InventoryCountRequest
{
    public class InventoryCountRequestItemViewModel : NotificationObject<InventoryCountRequestDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        
        /// <summary>
        /// Held weakly so the row does not keep its parent list alive; the getter returns null when
        /// the parent was never set or has been collected.
        /// </summary>
        private WeakReferenceEx<IListViewModel> _parentViewModel;
        private bool _selected;
        
        public InventoryCountRequestItemViewModel(ITransactionNavigationHelper transactionNavigationHelper)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        /// <summary>
        /// Opens the record's pick order as an Order transaction.
        /// </summary>
        public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenPickOrder);
        
        /// <summary>
        /// The command parameter is the clicked linked entry, and its own BusinessObjectType
        /// decides which kind of transaction opens.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        
        public IListViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
            }
        }

        /// <summary>
        /// Changes go through SetSelection so that the notification is raised and the list's
        /// commands are re-checked.
        /// </summary>
        public bool Selected { get => _selected; set => SetSelection(value); }
        public long? Id
        {
            get
            {
                return Model.Id;
            }
        }
        /// <summary>
        /// Explicit implementation lets the interface write the id into the model, while the public
        /// Id stays read-only.
        /// </summary>
        long? OMS.Shared.Common.Models.IIdModel.Id { get => Id; set => Model.Id = value; }
        
        public IList<long> Ids => Model.Ids;

        public string PickOrderNumber => Model.PickOrderNumber;
        public string Upc => Model.Upc;
        public string ItemName => Model.Name;
        public string Description => Model.Description;
        public string ManufacturerPartNumber => Model.ManufacturerPartNumber;
        public string DefaultLocation => Model.DefaultLocation;
        public decimal? InStockQty => Model.InStockQty;
        public decimal? ChangeQty => Model.ChangeQty;
        /// <summary>
        /// Yields null rather than throwing when the record has no unit of measure.
        /// </summary>
        public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;
        public IList<NameDto> Brands => Model.Brands;
        public IList<NameDto> Categories => Model.Categories;
        public IList<NameDto> Locations => Model.Locations;
        public DateTime? LastPickDate => Model.LastPickDate;
        public DateTime? LastAdjustedDate => Model.LastAdjustedDate;
        public long? WarehouseId => Model.WarehouseId;
        public string WarehouseName => Model.WarehouseName;
        public IList<NameDto> LinkedOrders => Model.LinkedOrders;

        private void OpenPickOrder()
        {
            // Records without a pick order are ignored, so the command silently does nothing.
            if (Model.PickOrderId is null) return;

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Order, Model.PickOrderId);
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // A null parameter or an entry without an id is ignored.
            if (model?.Id is null) return;

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }
        
        /// <summary>
        /// No equality check, so the notification fires even when the value is unchanged; the field
        /// is stored first so the parent's re-check sees the new value.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Routed through SetSelection so interface callers also trigger the notification and
        /// parent re-check.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}

/*
 * Wraps one ScheduleItemDto as a bindable row. Every data property reads from the DTO and writes
 * back into it through SetProperty, so the DTO stays the only store of the values and is exactly
 * what the panel hands to printing. The selection state lives apart from the DTO and changes only
 * through SetSelection. The row holds its parent list through a weak reference and opens linked
 * documents through the navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Navigation;
namespace OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ViewItems
{
    public class ScheduleItemViewModel : NotificationObject, IBaseSelectableListItemModel
    {
        /// <summary>
        /// Not part of the DTO, so it is lost when the rows are rebuilt.
        /// </summary>
        private bool _selected;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// The null-conditional in the getter covers the case where the field has not been set yet.
        /// </summary>
        private WeakReferenceEx<ScheduleItemsViewModel> _parentViewModel;

        public ScheduleItemViewModel(ScheduleItemsViewModel parentViewModel,
            ScheduleItemDto model,
            ITransactionNavigationHelper transactionNavigationHelper)
        {
            ParentViewModel = parentViewModel;
            Model = model;
            _transactionNavigationHelper = transactionNavigationHelper;
        }
        /// <summary>
        /// Takes an INameModel parameter and hands it to OpenLinkedDocument.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        public ScheduleItemsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ScheduleItemsViewModel>(value);
        }

        public ScheduleItemDto Model { get; }

        public long? Id
        {
            get => Model.Id;
            // Like the other setters, this writes into the DTO itself, so the change carries into
            // the items the panel gathers for printing.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string Name
        {
            get => Model.Name;
            set => SetProperty(() => Name, () => Model.Name, Model, value);
        }

        public string Description
        {
            get => Model.ItemDescription;
            set => SetProperty(() => Description, () => Model.ItemDescription, Model, value);
        }

        public decimal Qty
        {
            get => Model.Qty;
            set => SetProperty(() => Qty, () => Model.Qty, Model, value);
        }

        public UnitOfMeasureDto UnitOfMeasure
        {
            get => Model.UnitOfMeasure;
            set => SetProperty(() => UnitOfMeasure, () => Model.UnitOfMeasure, Model, value);
        }

        public IList<NameDto> Orders
        {
            get => Model.Orders;
            set => SetProperty(() => Orders, () => Model.Orders, Model, value);
        }

        public IList<NameDto> Customers
        {
            get => Model.Customers;
            set => SetProperty(() => Customers, () => Model.Customers, Model, value);
        }

        public int StageAmount
        {
            get => Model.StageAmount;
            set => SetProperty(() => StageAmount, () => Model.StageAmount, Model, value);
        }

        public InventoryAvailabilityType InventoryAvailability
        {
            get => Model.InventoryAvailability;
            set => SetProperty(() => InventoryAvailability, () => Model.InventoryAvailability, Model, value);
        }
        public bool Selected => _selected;

        /// <summary>
        /// Raises the change for Selected only; the parent's SelectAll is updated only when
        /// SelectionChanged is called on the list.
        /// </summary>
        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected, false);
        }

        private void OpenLinkedDocument(INameModel model)
        {
            // A null model or a model without an Id leaves the method without navigating.
            if (model?.Id is null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }
    }
}

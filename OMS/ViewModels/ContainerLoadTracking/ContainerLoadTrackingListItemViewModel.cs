/*
 * Wraps a ContainerLoadTrackingListItemModel as one row of a list. Nearly every property reads
 * straight through to Model, and a few derive attention-needed flags from it. Changing the
 * selection notifies the owning list so it can re-evaluate its commands. The owning list is held
 * only through a weak reference. The single command opens a linked document through the
 * transaction navigation helper.
 */
namespace OMS.ViewModels.ContainerLoadTracking
{
    using System;
    using System.Collections.Generic;

    using MireDex.Client.Commands;
    using MireDex.Client.ViewModels;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.ContainerLoadOrder;
    using OMS.Models.Shared.DocumentTag;
    using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
    using OMS.Shared.Common.Enums.ContainerLoadOrder;
    using OMS.Shared.Common.Models;
    using OMS.Shared.Common;
    using OMS.ViewModels.Core.Base.Interfaces;
    using OMS.ViewModels.Core.Navigation;
    using OMS.Shared.Common.Enums;

    public class ContainerLoadTrackingListItemViewModel : NotificationObject<ContainerLoadTrackingListItemModel>, IBaseListItemModel
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        /// <summary>
        /// Wrapped in WeakReferenceEx so that a row does not itself keep its owning list reachable;
        /// the getter yields null when no parent was ever assigned.
        /// </summary>
        private WeakReferenceEx<IListViewModel> _parentViewModel;

        private bool _selected;

        public ContainerLoadTrackingListItemViewModel(ITransactionNavigationHelper transactionNavigationHelper)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        /// <summary>
        /// The command parameter is typed as INameModel, so the bound entry itself is handed to
        /// OpenLinkedDocument.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

        public IListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
        }

        public bool Selected
        {
            get => _selected;
            // Notification is raised on every assignment, even when the value does not change. The
            // parent is then asked to re-query CanExecute so that selection-dependent list actions
            // update; with no parent, only the row notifies.
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }

        public long? Id => Model.Id;
        /// <summary>
        /// This explicit interface implementation lets list infrastructure assign the Id through
        /// IIdModel, while the public Id stays read-only.
        /// </summary>
        long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

        public string Number => Model.Number;

        public string Booking => Model.Booking;

        public string ContainerNumber => Model.ContainerNumber;

        public string ImportPort => Model.ImportPort;

        public string ExportPort => Model.ExportPort;

        public ContainerLoadOrderStatus Status => Model.Status;

        public decimal TotalCogs => Model.TotalCogs;

        public decimal TotalCost => Model.TotalCost;

        public decimal TotalLandedCost => Model.TotalLandedCost;

        public DateTime? EstimateDepartureDate => Model.EstimateDepartureDate;

        public DateTime? ScheduledDeliveryDate => Model.ScheduledDeliveryDate;

        public DateTime? VesselArrivalDate => Model.VesselArrivalDate;

        public string ContainerSize => Model.ContainerSize;

        public NameDto Shipper => Model.Shipper;

        public NameDto Forwarder => Model.Forwarder;

        public string Warehouse => Model.Warehouse;

        public IList<NameDto> Vendors => Model.Vendors;

        public IList<NameDto> Items => Model.Items;

        public IList<NameDto> Brands => Model.Brands;

        public IList<NameDto> PurchaseOrders => Model.PurchaseOrders;

        public DateTime? LastEmailDate => Model.LastEmailDate;

        public DateTime? EmailScheduleDate => Model.EmailScheduleDate;

        public bool IsFailedEmail => Model.IsFailedEmail;

        public long? TagId => Model.TagId;

        public string TagName => Model.TagName;

        public string TagColor => Model.TagColor;

        public string TagHighlightColor => Model.TagHighlightColor;

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        /// <summary>
        /// This reflects only the document-level reason. For example, a row with no reason but
        /// HasLineAttentionNeeded true gives false here and true for HasAnyAttentionNeeded.
        /// </summary>
        public bool HasAttentionNeeded => Model.AttentionNeededReason != null;

        /// <summary>
        /// Null-conditional access, so both this and the description are null when no attention
        /// reason is set.
        /// </summary>
        public long? AttentionNeededReasonId => Model.AttentionNeededReason?.Id;

        public string AttentionNeededReasonDescription => Model.AttentionNeededReason?.Description;

        public bool HasLineAttentionNeeded => Model.HasLineAttentionNeeded;

        public IList<DocumentItemAttentionLineModel> LineAttentionDetails => Model.LineAttentionDetails;

        public bool HasAnyAttentionNeeded => Model.AttentionNeededReason != null || Model.HasLineAttentionNeeded;

        public IList<NameDto> OpenUserTasks => Model.OpenUserTasks;

        public int OpenUserTasksCount => Model.OpenUserTasksCount;

        /// <summary>
        /// Entries that are null or have no Id are ignored because there is nothing to open.
        /// Otherwise the business object type and Id are passed on to OpenTransaction.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model == null || model.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(
                model.BusinessObjectType,
                model.Id);
        }
    }
}

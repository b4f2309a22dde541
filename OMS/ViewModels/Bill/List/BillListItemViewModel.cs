/*
 * Wraps one row of the bills list as an editable view model. Its read-only properties forward to
 * the wrapped BillListItemModel, and Map fills that model from a BillModel. Row commands mark or
 * clear attention-needed, toggle the resolved landed-cost flag, open user tasks (locally or in the
 * web portal) and open quick views of linked documents. After an attention change, the owning
 * BillsViewModel is asked to reload its filter dictionaries and search again. The parent list is
 * held in a WeakReferenceEx, and selection changes are reported to that parent; sync status, sync
 * date and task count are written only through explicit interface setters that raise change
 * notifications.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Helpers;
using OMS.Core.Providers.UserTask;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.Bill;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Models;
using OMS.UserControls.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace OMS.ViewModels.Bill.List
{
    public class BillListItemViewModel : EditViewModel<BillListItemModel>, IBaseListItemModel, IIdModel, IUserTaskOrderViewModel, ISyncEntityViewModel, ISelectableChildViewModel<BillListViewModel>, ISelectableItemViewModel
    {
        private readonly UserTaskProvider _userTaskProvider;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly BillService _billService;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;

        private bool _selected;
        private int _userTasksCount;
        /// <summary>
        /// Holds the parent list through a WeakReferenceEx wrapper; it stays null until
        /// ParentViewModel is assigned, so the getter then returns null.
        /// </summary>
        private WeakReferenceEx<BillListViewModel> _parentViewModel;

        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;

        /// <summary>
        /// The command passes its INameModel parameter straight to OpenLinkedDocumentQuickView.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentQuickViewCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentQuickViewCommand, OpenLinkedDocumentQuickView);

        /// <summary>
        /// Runs each time the row's context menu opens, so the task count shown there is reloaded
        /// rather than cached.
        /// </summary>
        public AsyncDelegateCommand<bool> ContextMenuOpeningCommand => GetAsyncCommand<AsyncDelegateCommand<bool>, bool>(() => ContextMenuOpeningCommand, ContextMenuOpening);

        /// <summary>
        /// Requires Model.Id to have a value, since Value on an empty Nullable throws
        /// InvalidOperationException.
        /// </summary>
        public ICommand OpenUserTasksCommand => GetCommand<ICommand>(() => OpenUserTasksCommand, () => { _userTaskProvider.OpenUserTasks(Model.Id.Value, Model.BillNumber, UserTaskEntityType.Bills); });

        public SimpleAsyncDelegateCommand MarkAttentionNeededCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => MarkAttentionNeededCommand, MarkAttentionNeeded);

        public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded);

        public SimpleAsyncDelegateCommand ToggleResolvedLandedCostCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ToggleResolvedLandedCostCommand, ToggleResolvedLandedCost);

        public DelegateCommand OpenTaskInWebCommand => GetCommand<DelegateCommand, INameModel>(() => OpenTaskInWebCommand, OpenTaskInWeb);

        public BillListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BillListViewModel>(value);
        }

        public BillListItemViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            UserTaskProvider userTaskProvider,
            ITransactionNavigationHelper transactionNavigationHelper,
            AttentionNeededReasonService attentionNeededReasonService,
            BillService billService,
            WebPortalNavigationHelper webPortalNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _userTaskProvider = userTaskProvider;
            _transactionNavigationHelper = transactionNavigationHelper;
            _attentionNeededReasonService = attentionNeededReasonService;
            _billService = billService;
            _webPortalNavigationHelper = webPortalNavigationHelper;
        }

        /// <summary>
        /// Sets the flag and notifies bindings without calling the parent, unlike the Selected
        /// setter. This lets the parent change many rows without its commands being re-evaluated
        /// for each one.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        #region Properties

        public long? Id => Model.Id;
        long? IIdModel.Id { get => Model.Id; set => Model.Id = value; }

        public BusinessObjectType BusinessObjectType => BusinessObjectType.Bill;
        public EntitySyncStatus SyncStatus => _syncStatus;
        /// <summary>
        /// Only code holding the row as ISyncEntityViewModel can change sync status; the public
        /// property is read-only but still raises change notifications when the interface setter
        /// runs.
        /// </summary>
        EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }
        public DateTime? LastSyncDate => _lastSyncDate;
        DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }
        public string BillNumber => Model.BillNumber;

        public string ReferenceNumber => Model.ReferenceNumber;

        public decimal AvailableToAllocateLandedCostAmount => Model.AvailableToAllocateLandedCostAmount;

        public DateTime BillDate => Model.BillDate;

        public DateTime DueDate => Model.DueDate;

        public string PaymentTerms => Model.PaymentTerms;

        public decimal UsedDiscount => Model.UsedDiscount;

        public long? VendorId => Model.VendorId;

        public string VendorName => Model.VendorName;

        public decimal Amount => Model.Amount;

        public bool HaveCurrency => Model.HaveCurrency;

        public decimal PaidAmount => Model.PaidAmount;

        public decimal OpenBalance => Model.OpenBalance;


        public BillType Type => Model.Type;

        public bool Merged => Model.Merged;

        public string Memo { get => Model.Memo; set { Model.Memo = value; RaisePropertyChanged(() => Memo); } }

        public string WarehouseName => Model.WarehouseName;

        /// <summary>
        /// After updating the flag, asks the parent list to re-evaluate its commands' CanExecute,
        /// since they may depend on which rows are selected. ISelectableItemViewModel.Selected
        /// routes through this setter too.
        /// </summary>
        public bool Selected { get => _selected; set { SelectInternal(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
        bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

        public IList<string> LinkedExpenses => Model.LinkedExpenses;

        public int UserTasksCount => _userTasksCount;
        int IUserTaskOrderViewModel.UserTasksCount { get => _userTasksCount; set { _userTasksCount = value; RaisePropertyChanged(() => UserTasksCount); } }

        public int OpenUserTasksCount => Model.OpenUserTasksCount;

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        public bool HasLineAttentionNeeded => Model.HasLineAttentionNeeded;

        /// <summary>
        /// True when the bill itself has an attention reason or any of its lines is flagged, so
        /// either level alone is enough.
        /// </summary>
        public bool HasAnyAttentionNeeded => AttentionNeededReason != null || HasLineAttentionNeeded;

        public IList<DocumentItemAttentionLineModel> LineAttentionDetails => Model.LineAttentionDetails;

        /// <summary>
        /// Assumes Model.LinkedExpenses is not null; Any() on a null list throws.
        /// </summary>
        public bool HasLinkedExpenses => LinkedExpenses.Any();

        public IList<NameModel> OpenUserTasks => Model.OpenUserTasks;

        public IList<NameModel> LinkedDocuments => Model.LinkedDocuments;

        public IList<BrandDto> Brands => Model.Brands;

        public IList<NameDescriptionDto> Categories => Model.Categories;

        public IList<NameDto> Bookings => Model.Bookings;

        public IList<NameDto> ContainerNumbers => Model.ContainerNumbers;

        public IList<NameDto> LinkedSlt => Model.LinkedSlt;

        public bool LandedCostNotFullyApplied => Model.LandedCostNotFullyApplied;

        public CostChangeIndicator CostChangeIndicator => Model.CostChangeIndicator;

        public bool RecurringOrder => Model.RecurringOrder;

        public bool IgnoreLandedCostNotFullyApplied => Model.IgnoreLandedCostNotFullyApplied;

        public long? TagId => Model.TagId;

        public string TagName => Model.TagName;

        public string TagColor => Model.TagColor;

        public string TagHighlightColor => Model.TagHighlightColor;

        #endregion

        #region Commands



        /// <summary>
        /// Uses Id.Value, so the row must have an Id. The loaded count is written to the backing
        /// field and announced directly. The method always returns true.
        /// </summary>
        private async Task<bool> ContextMenuOpening(bool param)
        {
            var count = await _userTaskProvider.LoadUserTasksCount(Id.Value, UserTaskEntityType.Bills);
            _userTasksCount = count;
            RaisePropertyChanged(() => UserTasksCount);

            return true;
        }

        private void OpenLinkedDocumentQuickView(INameModel model)
        {
            // A null model, or one with no Id, is ignored.
            if (!(model?.Id.HasValue ?? false))
            {
                return;
            }

            // In Order view mode, with a linked-documents model present, the quick view is chosen
            // by the item's business object type. In every other case it opens as a purchase order
            // quick view. ParentViewModel must be set on both paths.
            if (ParentViewModel.ViewMode == Core.Base.Enums.ViewMode.Order && ParentViewModel.ParentOrderLinkedDocumentsModel != null)
            {
                ParentViewModel.ParentOrderLinkedDocumentsModel.ShowQuickView(model.BusinessObjectType, model.Id.Value);
            }
            else
            {
                ParentViewModel.ShowPurchaseOrderQuickView(model.Id.Value);
            }
        }

        private void OpenTaskInWeb(INameModel task)
        {
            if (!(task?.Id.HasValue ?? false))
            {
                return;
            }

            _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
        }

        #endregion

        /// <summary>
        /// Same effect as SelectInternal: flag plus notification, with no call to the parent.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Returns false without an Id. The dialog reads the bill's id and type from
        /// ViewParams["Id"], and any "InputParameter" entry is removed before it opens. A null
        /// dialog result (no reason chosen) leaves the model untouched but still returns true.
        /// </summary>
        private async Task<bool> MarkAttentionNeeded()
        {
            if (!Id.HasValue)
            {
                return false;
            }

            ViewParams["Id"] = new OMS.Models.Shared.Base.IdTypeModel(Id.Value, BusinessObjectType.Bill);
            ViewParams.RemoveParams("InputParameter");
            var result = await new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog)).ShowDialog();

            if (result != null)
            {
                Model.AttentionNeededReason = result;
                await RefreshParent();
            }

            return true;
        }

        /// <summary>
        /// Has no Id guard, so Id.Value throws on a row without an Id. The reason is cleared
        /// locally only when the service reports success.
        /// </summary>
        private async Task<bool> MarkNoAttentionNeeded()
        {
            var result = await _attentionNeededReasonService.MarkNoAttentionNeeded(
                new OMS.Models.Shared.Base.IdTypeModel(Id.Value, BusinessObjectType.Bill));

            if (result)
            {
                Model.AttentionNeededReason = null;
                await RefreshParent();
            }

            return true;
        }

        /// <summary>
        /// Refreshes only when the parent list's own parent is a BillsViewModel; otherwise nothing
        /// happens. Filter dictionaries are reloaded before the search runs.
        /// </summary>
        private async Task RefreshParent()
        {
            if (ParentViewModel?.ParentViewModel is BillsViewModel billsViewModel)
            {
                await billsViewModel.RefreshFilterDictionaries();
                await billsViewModel.Search(false);
            }
        }

        /// <summary>
        /// Sends the inverted flag to the server and flips the local copy only on success. Example:
        /// a flag of false calls MarkResolved(id, true), and the model then holds true. On failure
        /// the flag and UI stay as they were. Returns true in every case.
        /// </summary>
        private async Task<bool> ToggleResolvedLandedCost()
        {
            if (!Id.HasValue)
            {
                return true;
            }

            var result = await _billService.MarkResolved(Id.Value, !IgnoreLandedCostNotFullyApplied);
            if (result)
            {
                Model.IgnoreLandedCostNotFullyApplied = !IgnoreLandedCostNotFullyApplied;
                RaisePropertyChanged(() => IgnoreLandedCostNotFullyApplied);
            }

            return true;
        }

        /// <summary>
        /// Copies a BillModel into the row model; the BillListItemModel instance stays the same, so
        /// bindings to this row keep working.
        /// </summary>
        public void Map(BillModel model)
        {
            Model.Id = model.Id;
            Model.BillNumber = model.Number;
            // A bill with no date gets DateTime.MinValue, because the row model's dates are not
            // nullable; the same holds for DueDate.
            Model.BillDate = model.BillDate ?? DateTime.MinValue;
            Model.DueDate = model.DueDate ?? DateTime.MinValue;
            // Missing vendor, warehouse or payment term leaves the matching row field null rather
            // than throwing.
            Model.VendorId = model.Vendor?.Id;
            Model.VendorName = model.Vendor?.Name;
            Model.WarehouseName = model.Warehouse?.Name;
            Model.Amount = model.Total;
            Model.ReferenceNumber = model.ReferenceNumber;
            Model.PaymentTerms = model.PaymentTerm?.Name;
            Model.PaidAmount = model.PaidAmount;
            // The open balance is derived here, not read: a Total of 1000 with a PaidAmount of 250
            // gives 750.
            Model.OpenBalance = model.Total - model.PaidAmount;
            Model.Type = model.Type;
            Model.Merged = model.Merged;
            // Merged is announced right away; the other copied values raise no notification in
            // this method.
            RaisePropertyChanged(() => Merged);

            // Only the presence of a currency object is kept, not its value.
            Model.HaveCurrency = model.Currency != null;
            // Takes the first note of type BillNotes, or null if there is none; model.Notes itself
            // must not be null.
            Model.Memo = model.Notes.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.BillNotes)?.Text;

            // LandedCostNotFullyApplied is announced so bindings re-read it from the model.
            RaisePropertyChanged(() => LandedCostNotFullyApplied);
        }
    }
}

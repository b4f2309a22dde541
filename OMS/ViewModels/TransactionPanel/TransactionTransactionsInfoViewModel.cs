/*
 * Loads and presents the related transactions of one document whose page type has its own service.
 * LoadData has Load run LoadTransactionInfo for the first parent id without a wait indicator, and
 * a non-null result becomes Model. From that Model it builds transaction groups and selects those
 * whose greatest document-type text equals the page type name. It then filters RelatedTransactions
 * to the selected groups, fills the acknowledgement summary and grand total, raises notifications
 * and returns the model's logs to the panel. The panel links itself through ParentViewModel, whose
 * VendorId is used when a transaction is opened.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Enums;
using OMS.Domain.Extensions;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.TransactionPanel;

public class TransactionTransactionsInfoViewModel : EditViewModel<RelatedTransactionInfoModel>
{
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly BillService _billService;
    private readonly ItemReceiptService _itemReceiptService;
    private readonly VendorCreditService _vendorCreditService;
    private readonly ContainerLoadOrderService _containerLoadOrderService;
    private readonly TransferOrderService _transferRequestService;
    private readonly ITransactionNavigationHelper _transactionPanelNavigationHelper;

    private CustomerHoldOnInfoModel? _customerHoldOnInfo;
    /// <summary>
    /// Both collections are created once and refilled with ReplaceRange, so bindings keep the same
    /// instances.
    /// </summary>
    private ObservableRangeCollection<RecentTransactionItemModel> _relatedTransactions = new();
    private ObservableRangeCollection<RecentTransactionGroupModel> _groups = new();
    private AcknowledgementInfoViewModel _acknowledgementInfoViewModel;
    /// <summary>
    /// LoadData writes GrandTotal.Model, so GrandTotal must be assigned before the first successful
    /// load.
    /// </summary>
    private TransactionGrandTotalViewModel _grandTotal;
    private WeakReferenceEx<TransactionPanelViewModel> _parentViewModel;

    public TransactionTransactionsInfoViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        PurchaseOrderService purchaseOrderService,
        BillService billService,
        ItemReceiptService itemReceiptService,
        VendorCreditService vendorCreditService,
        ContainerLoadOrderService containerLoadOrderService,
        ITransactionNavigationHelper transactionPanelNavigationHelper,
        AcknowledgementInfoViewModel acknowledgementInfoViewModel,
        TransferOrderService transferRequestService) : base(validationManager, viewParams, navigationManager,
        messenger)
    {
        _purchaseOrderService = purchaseOrderService;
        _billService = billService;
        _itemReceiptService = itemReceiptService;
        _vendorCreditService = vendorCreditService;
        _containerLoadOrderService = containerLoadOrderService;
        _transactionPanelNavigationHelper = transactionPanelNavigationHelper;
        _acknowledgementInfoViewModel = acknowledgementInfoViewModel;
        _transferRequestService = transferRequestService;
    }

    /// <summary>
    /// The command opens the chosen item with viewing allowed and the panel's VendorId as owner,
    /// and the returned task is dropped through Forget. ParentViewModel must be linked when the
    /// command runs.
    /// </summary>
    public DelegateCommand OpenTransactionCommand =>
        GetCommand<DelegateCommand, RecentTransactionItemModel>(() => OpenTransactionCommand,
            x => _transactionPanelNavigationHelper
                .OpenTransaction(x, canView: true, ownerId: ParentViewModel.VendorId).Forget());

    /// <summary>
    /// These audit values read straight from Model and are null while no Model is loaded.
    /// </summary>
    public string? CreatedBy => Model?.CreatedBy;
    public long? CreatedById => Model?.CreatedById;
    public DateTime? CreatedDate => Model?.CreatedDate;
    public string? LastModifiedBy => Model?.LastModifiedBy;
    public long? LastModifiedById => Model?.LastModifiedById;
    public DateTime? UpdateDate => Model?.UpdateDate;
    /// <summary>
    /// The setter writes through to Model, so it needs a loaded Model.
    /// </summary>
    public OrderPaymentTermSettingsDto? OrderPaymentTermSettings
    {
        get => Model?.OrderPaymentTermSettings;
        set
        {
            Model!.OrderPaymentTermSettings = value;
            RaisePropertyChanged("OrderPaymentTermSettings");
        }
    }
    public TransactionGrandTotalViewModel GrandTotal
    {
        get => _grandTotal;
        set
        {
            _grandTotal = value;
            RaisePropertyChanged("GrandTotal");
        }
    }
    public ObservableRangeCollection<RecentTransactionItemModel> RelatedTransactions => _relatedTransactions;
    /// <summary>
    /// With no Model, the lifted comparison against a null count is false.
    /// </summary>
    public bool HasInventorySourcedCustomers => Model?.InventorySourcedCustomerCount > 0;
    public ObservableRangeCollection<RecentTransactionGroupModel> Groups => _groups;
    /// <summary>
    /// Setting the hold info also notifies the two derived flags below, which have no backing
    /// fields.
    /// </summary>
    public CustomerHoldOnInfoModel? CustomerHoldOnInfo
    {
        get => _customerHoldOnInfo;
        set
        {
            _customerHoldOnInfo = value;
            RaisePropertyChanged("CustomerHoldOnInfo");
            RaisePropertyChanged("HasIgnoredPastDue");
            RaisePropertyChanged("ShowOnHoldHeader");
        }
    }
    /// <summary>
    /// This is true only when the info exists, IgnorePastDue is set and PastDue is positive. When
    /// the info is null, the ?? false result stops evaluation before PastDue is read.
    /// </summary>
    public bool HasIgnoredPastDue => (CustomerHoldOnInfo?.IgnorePastDue ?? false) && CustomerHoldOnInfo.PastDue > 0;
    /// <summary>
    /// The on-hold header shows for a hold reason other than None, but only while the account is
    /// not past due.
    /// </summary>
    public bool ShowOnHoldHeader => CustomerHoldOnInfo != null &&
                                    CustomerHoldOnInfo.AccountPastDue == false &&
                                    CustomerHoldOnInfo.HoldOnReason != OMS.Shared.Common.Enums.Customer.CustomerHoldOnReason.None;
    public AcknowledgementInfoViewModel AcknowledgementInfo => _acknowledgementInfoViewModel;

    /// <summary>
    /// Only parentIds[0] is loaded, so further ids are ignored. When the call yields nothing,
    /// groups and lists keep their previous contents and the previous Model's Logs are returned.
    /// </summary>
    public async Task<IList<ActionLogModel>> LoadData(IList<long> parentIds, PageType pageType)
    {
        var loadData = await Load(() => new MethodExecutionParameters
        {
            MethodCall = () => LoadTransactionInfo(parentIds[0], pageType),
            Wait = false
        });

        if (loadData)
        {
            // Each transaction is projected to its group key (id, name and document type) plus its
            // document-type text. Distinct on anonymous types compares by value, so repeated pairs
            // collapse. The query is deferred and is evaluated again each time it is enumerated
            // below.
            var groupsBeforeFilter = Model.RelatedTransactions.Select(x => new
                {
                    group = new
                    {
                        Id = x.GroupId,
                        Name = x.GroupName,
                        Type = x.TransactionDocumentType
                    },
                    orderDocTypeText = x.OrderDocTypeText

                }).Distinct()
                .OrderByDescending(x => x.orderDocTypeText);

            // Groups gets one entry per distinct id, name and type.
            Groups.ReplaceRange(groupsBeforeFilter
                .Select(x => x.group)
                .Distinct()
                .Select(x => new RecentTransactionGroupModel(x.Id, x.Name, x.Type))
                .ToList());


            // A group is selected when the greatest text among its rows with the same id and type
            // equals the page type's name. For example, rows "Bills" and "PurchaseOrder" give
            // "PurchaseOrder", which selects the group on a PurchaseOrder page but not on a Bills
            // page.
            foreach (var group in Groups)
            {
                group.Selected = groupsBeforeFilter
                    .Where(y => y.group.Id == group.Id && y.group.Type == group.Type)
                    .Max(y => y.orderDocTypeText) == pageType.ToString();
            }

            // Only transactions whose group id and type match a selected group remain.
            var filteredTransactions = Model.RelatedTransactions.Where(x =>
                Groups.Any(y => y.Id == x.GroupId && y.Type == x.TransactionDocumentType && y.Selected == true));

            RelatedTransactions.ReplaceRange(filteredTransactions);

            if (loadData)
            {
                // This finds the first customer whose documents include a loaded document
                // implementing IAcknowledgePayment, skipping null entries, and takes that
                // document's summary. Only when a summary is found are the acknowledgement model
                // and customer id replaced; otherwise AcknowledgementInfo keeps its previous
                // values.
                if (Model.CustomerIdToAssociatedDocument != null &&
                    Model.CustomerIdToAssociatedDocument.Any(x => x.Value.Any()))
                {
                    var acknowledgePaymentID = this.Model.CustomerIdToAssociatedDocument
                        .Where(x => x.Value.Any()
                                    && x.Value
                                        .Where(y => y != null)
                                        .Where(y => y.LoadedDocument is IAcknowledgePayment)
                                        .Any())
                        .Select(x => x.Key)
                        .FirstOrDefault();

                    var firstSummary = this.Model.CustomerIdToAssociatedDocument
                        .Where(x => x.Key == acknowledgePaymentID)
                        .Select(x => x.Value
                            .Where(y => y != null)
                            .Where(y => y.LoadedDocument is IAcknowledgePayment)
                            .FirstOrDefault())
                        .Select(x => x.LoadedDocument as IAcknowledgePayment)
                        .Where(x => x != null)
                        .Select(x => x.AcknowledgeModelSummary)
                        .Where(x => x != null)
                        .FirstOrDefault();

                    if (firstSummary != null)
                    {
                        AcknowledgementInfo.Model = firstSummary;
                        AcknowledgementInfo.CustomerId = acknowledgePaymentID.Value;
                    }
                }

                RaisePropertyChanged("HasInventorySourcedCustomers");
                RaisePropertyChanged("RelatedTransactions");
                RaisePropertyChanged("GrandTotal");

                // The grand total model is copied into the existing GrandTotal instance rather
                // than replacing the instance.
                this.GrandTotal.Model = Model.GrandTotalModel;

                // The audit properties derive from Model, so they are announced again after every
                // successful load.
                RaisePropertyChanged("CreatedBy");
                RaisePropertyChanged("CreatedById");
                RaisePropertyChanged("CreatedDate");
                RaisePropertyChanged("LastModifiedBy");
                RaisePropertyChanged("LastModifiedById");
                RaisePropertyChanged("UpdateDate");
                RaisePropertyChanged("Groups");
            }
        }

        return Model.Logs;
    }

    /// <summary>
    /// The getter returns the wrapper's Target, or null if nothing was ever assigned.
    /// </summary>
    public TransactionPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TransactionPanelViewModel>(value);
    }

    /// <summary>
    /// What <see cref="Load"/> runs: the service call whose result becomes the Model, and whether
    /// the wait indicator is shown meanwhile.
    /// </summary>
    private class MethodExecutionParameters
    {
        public Func<Task<RelatedTransactionInfoModel?>> MethodCall { get; set; }
        /// <summary>
        /// Wait defaults to true; LoadData turns it off.
        /// </summary>
        public bool Wait { get; set; } = true;
    }

    /// <summary>
    /// Runs the call and sets its result as Model; false when the call gives nothing, and then
    /// Model keeps its previous value.
    /// </summary>
    private async Task<bool> Load(Func<MethodExecutionParameters> parameters)
    {
        // The parameters factory is invoked once. Wait(false) sits in finally, so the indicator is
        // cleared even when the call throws, and the exception still reaches the caller.
        var execution = parameters();

        if (execution.Wait)
        {
            Wait(true);
        }

        try
        {
            var result = await execution.MethodCall();

            if (result == null)
            {
                return false;
            }

            Model = result;
            return true;
        }
        finally
        {
            if (execution.Wait)
            {
                Wait(false);
            }
        }
    }

    /// <summary>
    /// Loads the related-transaction info of one vendor-side document from the service of its
    /// page type; other page types give null.
    /// </summary>
    private async Task<RelatedTransactionInfoModel?> LoadTransactionInfo(long id, PageType pageType)
    {
        // The null from other page types makes Load return false, so LoadData leaves the view
        // unchanged. Bills wraps the id in a one-element list because its service takes a list.
        return pageType switch
        {
            PageType.PurchaseOrder => await _purchaseOrderService.LoadRelatedTransactionInfo(id),
            PageType.Bills => await _billService.LoadRelatedTransactionInfo(new List<long> { id }),
            PageType.ItemReceipt => await _itemReceiptService.LoadRelatedTransactionInfo(id),
            PageType.VendorCredit => await _vendorCreditService.LoadRelatedTransactionInfo(id),
            PageType.ContainerLoadOrder => await _containerLoadOrderService.LoadRelatedTransactionInfo(id),
            PageType.TransferOrder => await _transferRequestService.LoadRelatedTransactionInfo(id),
            _ => null
        };
    }

    /// <summary>
    /// The acknowledgement child is destroyed together with this view model, and the parent link is
    /// dropped before the base teardown.
    /// </summary>
    protected override void DestroyInternal()
    {
        AcknowledgementInfo?.Destroy();
        ParentViewModel = null;

        base.DestroyInternal();
    }
}

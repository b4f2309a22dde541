/*
 * Backs a summary panel for a related transaction. It shows the model's creator and modifier
 * details, groups the model's related documents, and opens a sale order or quote request when a
 * document is chosen. Initialize copies Model.RelatedDocuments into RelatedDocuments. That setter
 * rebuilds RelatedDocumentsGroups, and the groups setter in turn recomputes ExpandByDefault, so
 * every change to the document list flows down to the groups and the expansion flag. Navigation
 * hands the target to the next view by writing it into the shared ViewParams before calling a
 * navigation explorer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.QuoteRequest
{
    public class RequestSummaryInfoViewModel : EditViewModel<RelatedTransactionInfoModel>
    {
        private readonly INavigationExplorer _navigationExplorer;
        private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
        private bool _expandByDefault;
        private decimal _total;

        private ObservableRangeCollection<RecentTransactionGroupModel> _relatedDocumentsGroups;
        private ObservableRangeCollection<RecentTransactionItemModel> _relatedDocuments;


        public RequestSummaryInfoViewModel(IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            INavigationExplorer navigationExplorer,
            QuotingNavigationExplorer quotingNavigationExplorer) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _quotingNavigationExplorer = quotingNavigationExplorer;
        }

        public DelegateCommand OpenTransactionCommand =>
            GetCommand<DelegateCommand, RecentTransactionItemModel>(() => OpenTransactionCommand, OpenTransaction);

        /// <summary>
        /// IsApproved reads ParentViewModel.Request unless the parent is a
        /// VendorQuoteQuotesPanelViewModel, so this must be assigned before IsApproved is
        /// evaluated.
        /// </summary>
        public QuotesPanelViewModel ParentViewModel { get; set; }

        public bool ExpandByDefault
        {
            get => _expandByDefault;
            set => SetProperty(() => ExpandByDefault, ref _expandByDefault, value);
        }

        public decimal Total
        {
            get => _total;
            set => SetProperty(() => Total, ref _total, value);
        }

        /// <summary>
        /// Approved means the request has reached PurchaseOrderGenerated or Completed; a
        /// vendor-quote parent never counts as approved, whatever its status.
        /// </summary>
        public bool IsApproved => ParentViewModel is not VendorQuoteQuotesPanelViewModel &&
                                  (ParentViewModel.Request.Status == TenderOrderStatus.PurchaseOrderGenerated ||
                                   ParentViewModel.Request.Status == TenderOrderStatus.Completed);

        public string CreatedBy => Model.CreatedBy;
        public long? CreatedById => Model.CreatedById;

        public System.DateTime? CreatedDate
        {
            get => Model.CreatedDate;
            // The setter writes straight into Model.CreatedDate rather than a backing field, so
            // the model and the view stay in step.
            set => SetProperty(() => CreatedDate, () => Model.CreatedDate, Model, value);
        }

        public string LastModifiedBy => Model.LastModifiedBy;
        public long? LastModifiedById => Model.LastModifiedById;

        public System.DateTime? UpdateDate
        {
            get => Model.UpdateDate;
            set => SetProperty(() => UpdateDate, () => Model.UpdateDate, Model, value);
        }

        public ObservableRangeCollection<RecentTransactionItemModel> RelatedDocuments
        {
            get => _relatedDocuments;
            set
            {
                // SetProperty reports whether the value changed, so regrouping runs only on a real
                // change, not when the same collection is assigned again.
                if (SetProperty(() => RelatedDocuments, ref _relatedDocuments, value))
                {
                    var documentsGroups = new List<RecentTransactionGroupModel>();
                    // Distinct on the anonymous type compares all three members by value. Items
                    // (G1, SaleOrder), (G1, SaleOrder), (G1, TenderOrder) become two groups,
                    // holding 2 and 1 items.
                    var groups = RelatedDocuments.Select(x => new
                    {
                        Id = x.GroupId,
                        Name = x.GroupName,
                        Type = x.TransactionDocumentType
                    }).Distinct().ToArray();
                    foreach (var group in groups)
                    {
                        documentsGroups.Add(new RecentTransactionGroupModel
                        {
                            GroupId = group.Id,
                            GroupName = group.Name,
                            Type = group.Type,
                            Items = RelatedDocuments.Where(
                                x => x.GroupId == group.Id && x.TransactionDocumentType == group.Type).ToArray()
                        });
                    }

                    RelatedDocumentsGroups = new ObservableRangeCollection<RecentTransactionGroupModel>(documentsGroups);
                }
            }
        }

        public ObservableRangeCollection<RecentTransactionGroupModel> RelatedDocumentsGroups
        {
            get => _relatedDocumentsGroups;
            set
            {
                if (SetProperty(() => RelatedDocumentsGroups, ref _relatedDocumentsGroups, value))
                {
                    // Panels with no groups or a single group start expanded; two or more groups
                    // start collapsed.
                    ExpandByDefault = RelatedDocumentsGroups == null || RelatedDocumentsGroups.Count < 2;
                }
            }
        }

        public override async Task Initialize()
        {
            // When the model has no related documents, RelatedDocuments and its groups stay null
            // and ExpandByDefault keeps its default.
            if (Model.RelatedDocuments != null)
            {
                RelatedDocuments = new ObservableRangeCollection<RecentTransactionItemModel>(Model.RelatedDocuments);
            }

            await base.Initialize();
        }

        /// <summary>
        /// Only sale orders and tender orders open anything; any other document type is ignored.
        /// </summary>
        private void OpenTransaction(RecentTransactionItemModel model)
        {
            if (model.TransactionDocumentType == BusinessObjectType.SaleOrder)
            {
                // The sale order view picks up the document to open from the "Id" entry of the
                // shared ViewParams.
                ViewParams["Id"] = model.Id;

                _navigationExplorer.ShowSaleOrder();
            }

            if (model.TransactionDocumentType == BusinessObjectType.TenderOrder)
            {
                // Id must have a value here; reading Value on a null long? throws.
                var tenderOrderNavigation = new TenderOrderNavigationModel
                {
                    TenderOrderId = model.Id!.Value,
                    BusinessObjectType = BusinessObjectType.TenderOrder
                };

                ViewParams["InputParameter"] = tenderOrderNavigation;
                _quotingNavigationExplorer.ShowQuoteRequestEdit(Quoting.Resources.Dictionary.t_QuoteRequest);
            }
        }
    }
}

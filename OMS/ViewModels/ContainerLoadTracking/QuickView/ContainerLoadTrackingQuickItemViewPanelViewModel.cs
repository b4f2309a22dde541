/*
 * Exposes one container load tracking item model as read-only display values, reading the base
 * class Model on each property access. It also derives a cost of goods, a total, a tag string and
 * attention-needed details from that model. Two commands pass a clicked linked document or vendor
 * to the transaction navigation helper, which opens it.
 */
using MireDex.Client.Commands;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.OrderDescription;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Notes;
using System.Linq;

namespace OMS.ViewModels.ContainerLoadTracking.QuickView {
    public class ContainerLoadTrackingQuickItemViewPanelViewModel : EditViewModel<ContainerLoadTrackingItemModel> {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public ContainerLoadTrackingQuickItemViewPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger) {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        /// <summary>
        /// The command parameter's own BusinessObjectType decides what kind of document is opened.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        
        /// <summary>
        /// The parameter only supplies the Id, and the document type is fixed to Vendor in
        /// OpenVendorEdit.
        /// </summary>
        public DelegateCommand OpenVendorEditFromListCommand => GetCommand<DelegateCommand, NameDto>(() => OpenVendorEditFromListCommand, OpenVendorEdit);

        public System.Collections.Generic.IList<NameDto> PurchaseOrders => Model.PurchaseOrders;
        
        public System.Collections.Generic.IList<NameDto> Vendors => Model.Vendors;

        public long? ItemId => Model.Item?.Id;
        
        public long? ItemImageId => Model.Item?.ImageId;
        
        public string ItemName => Model.Item?.Name;
        
        /// <summary>
        /// Returns null when there are no descriptions or none is flagged ShowAsDefault, otherwise
        /// the first flagged text.
        /// </summary>
        public string ItemDescription => Model.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;

        /// <summary>
        /// Tags with null or empty text are dropped and the rest get a '#' prefix, so "red", "",
        /// "sale" gives "#red, #sale". When no tag has text the result is null rather than an empty
        /// string.
        /// </summary>
        public string Tags => (Model.Tags?.Any(x => !string.IsNullOrEmpty(x.Text)) == true) 
            ? string.Join(", ", Model.Tags.Where(x => !string.IsNullOrEmpty(x.Text)).Select(x => $"#{x.Text}")) 
            : null;
        
        public decimal? CltQty => Model.CltQty;
        
        public decimal? CBM => Model.CBM;
        
        /// <summary>
        /// Gives zero instead of null when the cost or the quantity is missing; for example, cost
        /// 2.50 and quantity 4 give 10.00.
        /// </summary>
        public decimal Cogs => !Model.ItemCost.HasValue || !Model.CltQty.HasValue 
            ? 0 
            : Model.ItemCost.Value * Model.CltQty.Value;
        
        public decimal LandedCost => Model.LandedCostAmountPerItemAmount;
        
        /// <summary>
        /// A missing item cost counts as zero, and unlike Cogs this is not multiplied by quantity;
        /// for example, cost 3 plus landed cost 0.5 gives 3.5.
        /// </summary>
        public decimal TotalItem => Model.ItemCost.GetValueOrDefault() + LandedCost;

        public bool IsHidden { get; set; }

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;
        
        /// <summary>
        /// When this is false, the reason name and description below are null.
        /// </summary>
        public bool HasAttentionNeeded => AttentionNeededReason != null;

        public string AttentionNeededReasonName => AttentionNeededReason?.Name;

        public string AttentionNeededReasonDescription => AttentionNeededReason?.Description;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        /// <summary>
        /// The line is named by its item in the attention dialog.
        /// </summary>
        public string AttentionLineLabel => ItemName;

        private void OpenLinkedDocument(INameModel model) {
            // A null parameter or Id makes the command do nothing rather than call the helper.
            if (model?.Id == null) return;
            
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }
        
        private void OpenVendorEdit(NameDto model) {
            // Uses the same null guard as OpenLinkedDocument.
            if (model?.Id == null) return;
            
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, model.Id);
        }
    }
}

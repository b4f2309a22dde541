/*
 * Lists document tags, scoped to one BusinessObjectType when the view params carry
 * "InputParameter". When they do not, it stays None. Name, ActiveState and the type are copied
 * into the filter on each search. Editing passes the selected id and the type on to the edit
 * dialog and reloads afterwards. Deleting runs several service checks in a fixed order, and any
 * failing check shows an error and stops before the delete request is sent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Helpers;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using BusinessObjectType = OMS.Shared.Common.Enums.BusinessObjectType;

namespace OMS.ViewModels.Dictionary.DocumentTag
{
    public partial class DocumentTagListViewModel : ListViewModel<DocumentTagDto, DocumentTagFilter, DocumentTagDto>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly DocumentTagService _documentTagService;
        private readonly MessageDialog _messageDialog;
        private readonly CarryForwardLinkDescriber _carryForwardLinkDescriber;
        private string _name;
        private ActiveState _activeState;
        /// <summary>
        /// Remains None unless InitViewParamsInternal finds an "InputParameter" value.
        /// </summary>
        private BusinessObjectType _businessObjectType = BusinessObjectType.None;

        /// <summary>
        /// A fixed list of nine order types offered for choice; nothing here changes it after
        /// construction.
        /// </summary>
        public IList<BusinessObjectType> AvailableOrderTypes { get; } = new List<BusinessObjectType>
        {
            BusinessObjectType.PurchaseOrder,
            BusinessObjectType.Shipment,
            BusinessObjectType.SaleOrder,
            BusinessObjectType.Return,
            BusinessObjectType.ProformaInvoice,
            BusinessObjectType.Quote,
            BusinessObjectType.PriceAdjustment,
            BusinessObjectType.WorkOrder,
            BusinessObjectType.Transfer
        };

        public DocumentTagListViewModel(
            MireDex.Client.Utils.ViewParams viewParams,
            DocumentTagService documentTagService,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            NavigationManager navigationManager,
            MessageDialog messageDialog,
            CarryForwardLinkDescriber carryForwardLinkDescriber)
            : base(viewParams, documentTagService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _documentTagService = documentTagService;
            _messageDialog = messageDialog;
            _carryForwardLinkDescriber = carryForwardLinkDescriber;
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public ActiveState ActiveState
        {
            get => _activeState;
            set
            {
                _activeState = value;
                RaisePropertyChanged(() => ActiveState);
            }
        }

        public BusinessObjectType BusinessObjectType => _businessObjectType;

        public override string NoItemsMessage => OMS.Resources.Dictionary.l_documentTagsNotFound;

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            if (ViewParams.HasValue<BusinessObjectType>("InputParameter"))
            {
                _businessObjectType = ViewParams.Get<BusinessObjectType>("InputParameter");
                RaisePropertyChanged(() => BusinessObjectType);
            }
        }

        /// <summary>
        /// The filter is built with the type before the first RefreshData, so even the first load
        /// is scoped to that type.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            AttachEvents();
            CanLoad = true;
            Filter = new DocumentTagFilter { BusinessObjectType = BusinessObjectType };
            InitFilterParams();
            await RefreshData();
            return true;
        }

        /// <summary>
        /// The Name and ActiveState setters only raise change notifications, so a new value reaches
        /// the filter here, on the next search.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.Name = Name;
            Filter.ActiveState = ActiveState;
            Filter.BusinessObjectType = BusinessObjectType;
        }

        protected override void EditModel()
        {
            // Null when nothing is selected.
            ViewParams["Id"] = SelectedModel?.Id;
            ViewParams["InputParameter"] = BusinessObjectType;
            ShowEditDialog();
        }

        /// <summary>
        /// The search already returns DocumentTagDto, which is the item type too, so the results
        /// pass through as they are.
        /// </summary>
        protected override IEnumerable<DocumentTagDto> MapSearchResultToItems(IEnumerable<DocumentTagDto> items)
        {
            return items;
        }

        /// <summary>
        /// The refresh is started without being awaited, so the returned task completes before the
        /// reload has finished.
        /// </summary>
        protected override Task ClearFilter()
        {
            Name = null;
            ActiveState = ActiveState.All;
            RefreshData().Forget();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The type is written again here, and after the dialog call returns the list is reloaded
        /// by a search that is not awaited.
        /// </summary>
        protected override void ShowEditDialog()
        {
            ViewParams["InputParameter"] = BusinessObjectType;
            _navigationExplorer.ShowDocumentTagEditDialog();
            Search().Forget();
        }

        /// <summary>
        /// The checks run in order: carrier groups, carry-forward links, general use, then
        /// confirmation. For example, a tag used by groups A and B reports "A, B" in the message
        /// and is not deleted.
        /// </summary>
        protected override async Task Delete()
        {
            if (SelectedModel?.Id is null)
            {
                return;
            }

            var usedInCarrierGroups = await _documentTagService.GetCarrierGroupsUsingTag(SelectedModel.Id.Value);
            if (usedInCarrierGroups.Count > 0)
            {
                _messageDialog.Show(
                    string.Format(OMS.Resources.Dictionary.m_DocumentTagLinkedToCarrierGroupDelete, string.Join(", ", usedInCarrierGroups)),
                    MessageType.Error);
                return;
            }

            var tagDetail = await _documentTagService.Get(SelectedModel.Id.Value);
            // A missing detail is treated as having no links, so the delete can go on.
            var carryForwardLinks = tagDetail?.CarryForwardLinks ?? new List<DocumentTagCarryForwardLinkDto>();
            if (carryForwardLinks.Count > 0)
            {
                var linkedRuleLabels = _carryForwardLinkDescriber.Describe(carryForwardLinks);
                _messageDialog.Show(
                    string.Format(OMS.Resources.Dictionary.m_CarryForwardLinkedDelete, linkedRuleLabels),
                    MessageType.Error);
                return;
            }

            if (await _documentTagService.IsInUse(SelectedModel.Id.Value))
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_DocumentTagIsUsed, MessageType.Error);
                return;
            }

            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            // Only a LockedByExternal failure is caught and shown; any other exception leaves this
            // method before the row is removed.
            try
            {
                await _documentTagService.Delete(SelectedModel.Id.Value);
            }
            catch (RequestException ex) when (ex.ExceptionType == RequestExceptionType.LockedByExternal)
            {
                _messageDialog.Show(ex.Message, MessageType.Error);
                return;
            }

            // The row is taken out of the local list only after the service delete succeeds.
            Items.Remove(SelectedModel);
            await base.Delete();
        }
    }
}

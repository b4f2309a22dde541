/*
 * Shows one order checklist to be filled in and hands the filled checklist back to whoever opened
 * it instead of storing it. On initialization it reads the "ChecklistId" parameter, which carries
 * the business object type, the order and optionally a checklist Id to load. Each checklist item
 * is wrapped in an item view model that is validated at once. Saving is allowed only when every
 * item is valid, and it closes the window with a SaveOrderChecklistLogModel as the result. Linked
 * documents open through the transaction navigation helper.
 */
using MireDex.Client.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.OrderChecklist
{
    public class OrderChecklistViewModel : EditViewModel<OrderChecklistDto>
    {
        private readonly OrderChecklistService _orderChecklistService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private ObservableRangeCollection<OrderChecklistItemViewModel> _checklistItems;
        /// <summary>
        /// This value comes from the input parameter and is copied into the result on save.
        /// </summary>
        private BusinessObjectType _type;

        public OrderChecklistViewModel(IValidationManager validationManager,
                                       ViewParams viewParams,
                                       NavigationManager navigationManager,
                                       Messenger messenger,
                                       OrderChecklistService orderChecklistService,
                                       NavigationExplorer navigationExplorer,
                                       ITransactionNavigationHelper transactionNavigationHelper) :
                                           base(validationManager, viewParams, navigationManager, messenger)
        {
            _orderChecklistService = orderChecklistService;
            _navigationExplorer = navigationExplorer;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        public AsyncDelegateCommand<INameModel> OpenDocumentCommand => GetAsyncCommand(() => OpenDocumentCommand, OpenDocumentAsync);

        
        public ObservableRangeCollection<OrderChecklistItemViewModel> ChecklistItems
        {
            get => _checklistItems;
            set
            {
                _checklistItems = value;
                RaisePropertyChanged(() => ChecklistItems);
            }
        }

        public string Note => Model.Note;

        public string Name => Model?.Name;
        public NameDto Order { get; set;}

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Without the parameter, no checklist is loaded here, and the type and order stay
            // unset.
            if (ViewParams.HasValue<OrderChecklistInputParamDto>("ChecklistId"))
            {
                var param = ViewParams.Get<OrderChecklistInputParamDto>("ChecklistId");
                _type = param.BusinessObjectType;
                Order = param.Order;
                RaisePropertyChanged(() => Order, false);
                
                // A parameter without an Id keeps the current Model instead of loading one.
                if(param.Id.HasValue)
                {
                    var orderChecklist = await _orderChecklistService.Get(param.Id.Value);
                    Model = orderChecklist;
                }
            }
            

            // Model must be non-null here, as its Items are iterated whichever branch ran. Each
            // item view model copies the item's Required flag and validates at once, so CanSave
            // sees current Valid values from the start.
            var items = new List<OrderChecklistItemViewModel>();
            foreach(var item in Model.Items)
            {
                var viewModel = DependencyLocatorBase.Initialize<OrderChecklistItemViewModel>();
                viewModel.Model = item;
                viewModel.ParentViewModel = this;
                viewModel.Required = item.Required;
                viewModel.Validate();
                items.Add(viewModel);
            }

            ChecklistItems = new ObservableRangeCollection<OrderChecklistItemViewModel>(items);

            return true;
        }

        /// <summary>
        /// No service call happens here. The checklist and type are returned through the close
        /// parameter, and the opener saves them. The result holds no order Id, which the manager's
        /// BulkOpen adds.
        /// </summary>
        protected override Task<bool> Save(BaseChildControl window)
        {
            var closeParameter = new CloseParameter()
            {
                IsCancel = false,
                Result = new SaveOrderChecklistLogModel() { Type = _type, Checklist = Model}
            };
            
            _navigationExplorer.CloseOwnerByViewModel(this, closeParameter);

            return Task.FromResult(true);
        }


        /// <summary>
        /// A null item collection blocks saving, while an empty one passes because All is true for
        /// no items.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if(base.CanSave(window) && ChecklistItems != null)
            {
                return ChecklistItems.All(x => x.Valid);
            }

            return false;
        }

        private async Task<bool> OpenDocumentAsync(INameModel model)
        {
            // A missing document or one without an Id is not opened, and false is returned.
            if (model == null || !model.Id.HasValue)
                return false;

            await _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);

            return true;
        }
    }
}

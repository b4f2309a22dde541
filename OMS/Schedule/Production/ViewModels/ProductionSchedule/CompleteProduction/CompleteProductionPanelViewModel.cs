/*
 * Lets the user complete production for scheduled lines. InitData loads the ticket rows for the
 * schedule ids passed in ViewParams and groups them by work order and ticket flow into group view
 * models. The user can remove selected rows, look up performers by name page by page, open a work
 * order, and finish production, which sends the model of each remaining row to the scheduling
 * service. When the service reports success the panel closes, and closing asks the parent schedule
 * list to search again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Performer;
using OMS.Remote.Services.Dictionaries;
using OMS.Schedule.Production.Services;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using ViewParams = MireDex.Client.Utils.ViewParams;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CompleteProduction
{
    public partial class CompleteProductionPanelViewModel
        : DetailedPanelViewModel
    {
        private readonly ProductionSchedulingService _productionSchedulingService;
        private readonly PerformerService _performerService;
        private readonly INavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Held as a weak reference so the panel keeps no strong reference to the schedule list;
        /// every use goes through a null check on ParentViewModel.
        /// </summary>
        private WeakReferenceEx<ProductionLineScheduleListViewModel> _parentViewModel;


        private ObservableRangeCollection<CompleteProductionWorkOrderFlowGroupViewModel> _list;
        private ObservableRangeCollection<PerformerDto> _performers;

        public CompleteProductionPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            ProductionSchedulingService productionSchedulingService,
            PerformerService performerService, INavigationExplorer navigationExplorer, MessageDialog messageDialog) : base(
            validationManager, viewParams, navigationManager, messenger)
        {
            _productionSchedulingService = productionSchedulingService;
            _performerService = performerService;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
        }

        public DelegateCommand DeleteItemsCommand
        {
            get
            {
                // The delete command is enabled only while CanDeleteItems finds a selected row in
                // some group.
                return GetCommand<DelegateCommand>(() => DeleteItemsCommand, DeleteItems, CanDeleteItems);
            }
        }

        public DelegateCommand OpenWorkorderCommand
        {
            get
            {
                // The command takes the work order id as a long parameter.
                return GetCommand<DelegateCommand, long>(() => OpenWorkorderCommand, OpenWorkorder);
            }
        }

        public SimpleAsyncDelegateCommand FinishProductionCommand
        {
            get
            {
                // Guarded by CanFinishProduction, which checks the rows' validation state.
                return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => FinishProductionCommand, FinishProductionAsync, CanFinishProduction);
            }
        }

        public ProductionLineScheduleListViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<ProductionLineScheduleListViewModel>(value); }
        }

        // ReSharper disable once InconsistentNaming
        public ObservableRangeCollection<CompleteProductionWorkOrderFlowGroupViewModel> List
        {
            get => _list;
            set
            {
                _list = value;
                RaisePropertyChanged(() => List);
            }
        }

        public ObservableRangeCollection<PerformerDto> Performers
        {
            get => _performers;
            set
            {
                _performers = value;
                RaisePropertyChanged(() => Performers);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchPerformersByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                    () => SearchPerformersByNameCommand,
                    SearchPerformersByNameAsync);
            }
        }

        protected override void ClosePanel()
        {
            base.ClosePanel();
            // The refresh is started without being awaited and runs after the panel has closed, so
            // the list can show the lines just finished.
            ParentViewModel?.Search().Forget();
        }

        /// <summary>
        /// Loads the tickets of the scheduled lines whose ids the schedule list hands under
        /// "InputParameter", one group per work order flow.
        /// </summary>
        protected override async Task InitData(object param)
        {
            // The schedule list passes the ids under "InputParameter"; when the key is absent
            // nothing is loaded and List keeps its current value.
            var ids = ViewParams.Get<IList<long>>("InputParameter");
            if (ids == null)
            {
                return;
            }

            // Removing the key means a later InitData on the same ViewParams returns early instead
            // of loading the same ids again.
            ViewParams.Remove("InputParameter");

            var items = await _productionSchedulingService.LoadCompleteProductionBySheduleIdsAsync(ids);
            // Rows sharing both WorkOrderId and TicketFlowName form one group; number and customer
            // come from the group's first row, and TicketQty is the sum, e.g. two rows with 5 and
            // 3 give 8.
            List = new ObservableRangeCollection<CompleteProductionWorkOrderFlowGroupViewModel>(items
                .GroupBy(x => new { x.WorkOrderId, x.TicketFlowName })
                .Select(x =>
                {
                    var group = new CompleteProductionWorkOrderFlowGroupViewModel
                    {
                        ParentViewModel = this,
                        WorkOrderId = x.Key.WorkOrderId,
                        WorkOrderNumber = x.First().WorkOrderNumber,
                        CustomerName = x.First().CustomerName,
                        TicketFlow = x.Key.TicketFlowName,
                        TicketQty = x.Sum(c => c.TicketQty)
                    };
                    // The group receives its own rows, which later become its Items.
                    group.SetItems(x.ToList());
                    return group;
                }));
        }

        private async Task<bool> SearchPerformersByNameAsync(SearchFilterModel filter)
        {
            var searchResult = await _performerService.SearchByName(filter.GetNameFilter());
            // Skip 0 means a first page, so the list is replaced; any later page is appended to
            // the existing list.
            if (filter.Skip == 0)
            {
                Performers = new ObservableRangeCollection<PerformerDto>(searchResult);
            }
            else
            {
                Performers.AddRange(searchResult);
            }

            // Returns false on an empty page, e.g. once the results run out.
            return searchResult.Any();
        }

        private bool CanDeleteItems()
        {
            // True only when List is set and at least one group has a selected row; a group with
            // null Items counts as having none.
            return List?.Any(x => x.Items?.Any(y => y.Selected) == true) == true;
        }

        private void DeleteItems()
        {
            // Groups left with no rows after deletion are dropped, and a new collection is
            // assigned so List raises its change notification.
            var list = new List<CompleteProductionWorkOrderFlowGroupViewModel>();
            foreach (var item in List)
            {
                item.DeleteSelectedItems();
                if (item.Items.Any())
                {
                    list.Add(item);
                }
            }

            List = new ObservableRangeCollection<CompleteProductionWorkOrderFlowGroupViewModel>(list);
        }

        private bool CanFinishProduction()
        {
            // Each group must have a non-null row list in which at least one row has no errors; an
            // empty group, a group whose rows all have errors, or a null List disables the
            // command, while an empty List enables it.
            return List?.All(x => x.Items?.All(y => y.HasErrors) == false) == true;
        }

        private async Task FinishProductionAsync()
        {
            // Flattens the rows of all groups into one list of models, group by group.
            var items = List.SelectMany(x => x.Items).Select(x => x.Model).ToList();
            // The panel closes only when the service returns true; otherwise it stays open with
            // its rows.
            if (await _productionSchedulingService.FinishLineProductionAsync(items))
            {
                ClosePanel();
            }
        }

        private void OpenWorkorder(long id)
        {
            // The work order id is stored under "Id" in the shared ViewParams before the work
            // order view is shown.
            ViewParams["Id"] = id;
            _navigationExplorer.ShowWorkOrder();
        }

        protected override void ClearDataInternal()
        {
            // Clearing List also disables the delete and finish commands, since both checks
            // require it to be set.
            List = null;
        }

        protected override void DestroyInternal()
        {
            List = null;
            base.DestroyInternal();
        }
    }
}

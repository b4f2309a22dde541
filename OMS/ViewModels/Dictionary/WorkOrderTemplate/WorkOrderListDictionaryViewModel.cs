/*
 * Lists full work order templates for the host template screen, using the host's Name as the
 * free-text search term. It builds its own SearchFilterModel during initialization, registers for
 * the added-work-order-template message and loads once, and each such message triggers another
 * refresh. Creating a template passes the Template work order type through ViewParams and opens
 * the work order screen.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.ViewModels.Core.Base;
using System.Collections.Generic;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using System.Threading.Tasks;
using OMS.Domain.Models.WorkOrder;
using Microsoft.VisualStudio.Threading;
using WorkOrderModel = OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel;

namespace OMS.ViewModels.Dictionary.WorkOrderTemplate
{
	public class WorkOrderListDictionaryViewModel : ListViewModel<WorkOrderTemplateListItemDto, SearchFilterModel, WorkOrderTemplateListItemDto>
	{
		private readonly NavigationExplorer _navigationExplorer;
		/// <summary>
		/// Weak link to the host screen; the getter yields null when no parent was set.
		/// </summary>
		private WeakReferenceEx<WorkOrderTemplateListViewModel> _parentViewModel;

		public WorkOrderListDictionaryViewModel(ViewParams viewParams,
			NavigationExplorer navigationExplorer,
			NavigationManager navigationManager,
			Messenger messenger,
			WorkOrderService workOrderService)
			: base(viewParams, workOrderService, navigationManager, messenger)
		{
			_navigationExplorer = navigationExplorer;
		}

		public WorkOrderTemplateListViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<WorkOrderTemplateListViewModel>(value);
		}

		public override string NoItemsMessage => Resources.Dictionary.l_workorderTemplateNotFound;

		protected override async Task<bool> InitializeInternal()
		{
			this.AttachEvents();

			CanLoad = true;
			// The filter has to exist before InitFilterParams and RefreshData use it.
			Filter = new SearchFilterModel();
			InitFilterParams();
			// Registered with this instance as recipient; the message payload is ignored and only
			// triggers a reload.
			Messenger.Register<WorkOrderModel>(EventMessageTypes.AddedWorkOrderTemplate, AddedWorkOrderTemplate, this);
			await RefreshData();
			return true;
		}

		protected override void ApplySearchParams()
		{
			base.ApplySearchParams();

			// With no parent set, the search term becomes null instead of throwing.
			Filter.Search = ParentViewModel?.Name;
		}

		protected override IEnumerable<WorkOrderTemplateListItemDto> MapSearchResultToItems(IEnumerable<WorkOrderTemplateListItemDto> items)
		{
			return items;
		}

		protected override void ShowEditDialog()
		{
			// Only the enum value is passed here, while the simple list passes a whole init model.
			ViewParams["InputParameter"] = WorkOrderType.Template;

			_navigationExplorer.ShowWorkOrder();
		}

		private void AddedWorkOrderTemplate(WorkOrderModel model)
		{
			// Not awaited, because the messenger callback returns void.
			RefreshData().Forget();
		}
	}
}

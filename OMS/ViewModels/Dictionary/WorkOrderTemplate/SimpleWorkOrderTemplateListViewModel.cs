/*
 * Lists simple work order templates for the host template screen, reading its name and assembly
 * job filter from a weakly held parent, so ParentViewModel must be assigned before any search
 * runs. Adding sets a template-type init model in the shared ViewParams, opens the simple work
 * order editor and then starts a new search. Deleting asks for confirmation, deletes on the
 * server, and lets the base class finish only when the server reports success.
 */
using System;
using OMS.ViewModels.Core.Base;
using OMS.Models.Shared.Filter.WorkOrder;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using OMS.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.WorkOrder.Simple.Models;
using System.Windows;
using System.Threading.Tasks;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Dictionary.WorkOrderTemplate
{
	public class SimpleWorkOrderTemplateListViewModel : ListViewModel<NameDescriptionDto, WorkOrderTemplateFilter, NameDescriptionDto>
	{
		private readonly SimpleWorkOrderService _service;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly MessageDialog _messageDialog;
		/// <summary>
		/// Held through WeakReferenceEx rather than a direct reference; the getter returns null
		/// when no parent was ever set.
		/// </summary>
		private WeakReferenceEx<WorkOrderTemplateListViewModel> _parentViewModel;

		public SimpleWorkOrderTemplateListViewModel(ViewParams viewParams, SimpleWorkOrderService service, NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer, MessageDialog messageDialog)
			: base(viewParams, service, navigationManager, messenger)
		{
			_service = service;
			_navigationExplorer = navigationExplorer;
			_messageDialog = messageDialog;
		}

		public WorkOrderTemplateListViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set { _parentViewModel = new WeakReferenceEx<WorkOrderTemplateListViewModel>(value); }
		}

		public override string NoItemsMessage => Resources.Dictionary.l_workorderTemplateNotFound;

		protected override void ShowEditDialog()
		{
			// Set before the editor opens so the shared ViewParams already carry an init model of
			// type Template under the InputParameter key.
			ViewParams["InputParameter"] = new SimpleWorkOrderInitModel() { Type = SimpleWorkOrderType.Template };

			_navigationExplorer.ShowSimpleWorkOrderEdit();
			// The search starts once the editor call returns and is not awaited.
			Search().Forget();
		}

		protected override IEnumerable<NameDescriptionDto> MapSearchResultToItems(IEnumerable<NameDescriptionDto> items)
		{
			// Search results already have the item type, so they pass through unchanged.
			return items;
		}

		protected override void ApplySearchParams()
		{
			// ParentViewModel is dereferenced without a null check; the host assigns it in its
			// InitializeInternal. A cleared assembly job gives a null AssemblyJobId.
			Filter.Name = ParentViewModel.Name;
			Filter.AssemblyJobId = ParentViewModel.AssemblyJob?.Id;
		}

		protected override async Task Delete()
		{
			if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageBoxButton.YesNo) !=
			    MessageBoxResult.Yes)
			{
				return;
			}

			// SelectedModel.Id must have a value here; when the server returns false, this method
			// does nothing more.
			if (await _service.Delete(SelectedModel.Id.Value))
			{
				await base.Delete();
			}
		}
	}
}

/*
 * Holds the job items shown for the rows selected in the parent ProductionViewModel and drives
 * actions on them: loading, bulk status changes and auto-receive, each of which goes through
 * ProductionSchedulingService and then reloads. Every load restarts a 3-second timer whose single
 * tick marks the parent's selected unread rows as read. Item rows call back into SelectionChanged
 * and ChangeItemStatuses. The select-all flag and the command's enabled state are kept in step
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Schedule.Production.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.Resources;
using OMS.Schedule.Common.Models.Enums;
using OMS.Schedule.Production.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;

namespace OMS.Schedule.Production.ViewModels.Production.ProductionItems
{
	public class ProductionJobItemsViewModel : NotificationObject
	{
		#region Fields

		private readonly ProductionSchedulingService _service;
		private readonly MessageDialog _messageDialog;

		private WeakReferenceEx<Production.ProductionViewModel> _parentViewModel;
		private DispatcherTimer _timer;
		private bool _selectAll;
		private ProductionBucket _bucket;
		private IList<ProductionJobItemViewModel> _items;

		#endregion

		#region Constructor

		public ProductionJobItemsViewModel(ProductionSchedulingService service, MessageDialog messageDialog)
		{
			_service = service;
			_messageDialog = messageDialog;
		}

		#endregion

		#region Commands metadata

		public SimpleAsyncDelegateCommand AutoReceiveCommand => GetAsyncCommand(() => AutoReceiveCommand, AutoReceive, CanAutoReceive);

		#endregion

		#region Properties

		public Production.ProductionViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new (value);
		}

		public bool SelectAll => _selectAll;

		public ProductionBucket Bucket => _bucket;

		public IList<ProductionJobItemViewModel> Items => _items;

		#endregion

		#region Public methods

		public void SelectionChanged()
		{
			// SelectAll is true only when the list is non-empty and every row is selected. An
			// empty list gives false, even though All would return true on it.
			_selectAll = Items.All(x => x.Selected) && Items.Count > 0;
			RaisePropertyChanged(() => SelectAll);
			AutoReceiveCommand.RaiseCanExecuteChanged();
		}

		public async Task LoadItems(bool isParentConcat)
		{
			// Collects the Ids of every selected parent row. Each parent row can contribute
			// several ids.
			var selectedItemIds = ParentViewModel.Items.Where(x => x.Selected).SelectMany(x => x.Model.Ids).ToList();
			if (selectedItemIds.Count == 0)
			{
				// With no parent selection, the list is emptied without a service call and the
				// running timer is left as it is.
				_items = new List<ProductionJobItemViewModel>();
				RaisePropertyChanged(() => Items);
				return;
			}

			// When isParentConcat is true, the Wait calls around the search are skipped.
			if (!isParentConcat)
			{
				ParentViewModel.Wait();
			}

			var jobItems = await _service.SearchJobItems(selectedItemIds, Bucket);
			_items = jobItems.Select(x => new ProductionJobItemViewModel(x, this)).ToList();
			RaisePropertyChanged(() => Items);
			SelectionChanged();

			if (!isParentConcat)
			{
				ParentViewModel.Wait(false);
			}

			// The old timer is stopped before it is replaced, so only one timer ticks after each
			// load.
			_timer?.Stop();
			_timer = new DispatcherTimer
			{
				Interval = TimeSpan.FromSeconds(3)
			};
			_timer.Tick += OnTimerTick;
			_timer.Start();
		}

		public void ClearData()
		{
			StopTimer();
			_items = null;
		}

		public async Task ChangeItemStatuses(ProductionJobItemViewModel viewModel)
		{
			// Rows to update are the other selected rows that are not Closed, plus the changed row
			// itself, even if that row is Closed or unselected. Example: A is selected and Open, B
			// is selected and Closed, and C is changed to X while unselected. A and C are sent
			// with status X, and B is left out.
			var itemListToChangeStatuses = Items.Where(x => x.Selected && x != viewModel && x.Status != ProductionJobItemStatus.Closed).ToList();
			itemListToChangeStatuses.Add(viewModel);

			var jobItemsDto = itemListToChangeStatuses.Select(x => x.Model).ToList();
			// This writes the new status straight into each row's DTO before saving. The reload
			// that follows then replaces all the rows.
			jobItemsDto.ForEach(x => x.Status = viewModel.Status);

			await _service.ChangeProductionJobItemsStatuses(jobItemsDto);
			await LoadItems(false);
		}

		#endregion
		#region Private methods
		private async Task AutoReceive()
		{
			var itemsToAutoreceive = Items.Where(x => x.Selected).ToList();
			// If any selected row, including a Closed one, is not Available, a warning is shown
			// and nothing is sent.
			if (itemsToAutoreceive.Any(x => x.InventoryAvailability is not InventoryAvailabilityType.Available))
			{
				_messageDialog.Show(Dictionary.m_cannotAutoReceiveProductionJoomsWithoutInventory, MessageType.Warning);
				return;
			}

			ParentViewModel.Wait();
			// Only the JobItemIds of selected rows that are not Closed are sent.
			await _service.AutoReceiveJobItems(itemsToAutoreceive.Where(x => x.Status is not ProductionJobItemStatus.Closed).Select(x => x.JobItemId).ToList());
			ParentViewModel.Wait(false);
			
			await LoadItems(false);
		}

		private bool CanAutoReceive()
		{
			if (_items == null) { return false; }
			// The command is enabled only when at least one selected row is not Closed. It stays
			// disabled after ClearData nulls the list.
			return _items.Count(x => x.Selected && x.Status is not ProductionJobItemStatus.Closed) > 0;
		}

		#endregion

		private void StopTimer()
		{
			_timer?.Stop();
			_timer = null;
		}

		#region EventHandlers

		private async void OnTimerTick(object sender, EventArgs e)
		{
			// Returning here does not stop the timer, so the tick retries until the parent has
			// items.
			if (ParentViewModel?.Items == null)
			{
				return;
			}

			// The timer is stopped on the first real tick, so marking as read happens once per
			// load, about 3 seconds after it.
			StopTimer();

			var selectedItems = ParentViewModel.Items.Where(x => x.Selected && x.UnRead).ToList();
			// Rows are flagged locally only after the service call completes.
			await _service.MarkAsRead(selectedItems.SelectMany(x => x.Model.Ids).ToList());

			foreach (var item in selectedItems)
			{
				item.UnRead = false;
			}
		}

		#endregion
	}
}

/*
 * Groups the shipping plan rows scheduled for one date and keeps them in step. The constructor
 * builds a plan view model for each model plan item, links each one back to this group and then
 * computes per-zone stop summaries. When a row's truck type, driver or stop number changes, the
 * row calls back here and the value is copied to the other selected rows. The owning detailed
 * panel is held weakly, and ScheduleDay hands the date to it.
 */
using System.Linq.Expressions;
using OMS.Schedule.Shipping.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Schedule.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.Utils;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule
{
	public class ScheduleShipOrderGroupItemViewModel : NotificationObject
	{
		private ObservableRangeCollection<ScheduleShipOrderPlanViewModel> _planItems;
		private ObservableRangeCollection<ZoneDayInfoModel> _zoneDayInfo;
		private bool _selectAll;

		private WeakReferenceEx<ScheduleShipOrderDetailedPanelViewModel> _parentViewModel;

		public ScheduleShipOrderGroupItemViewModel(ShippingPlanSchedulingModel model, ScheduleShipOrderDetailedPanelViewModel parentViewModel)
		{
			Model = model;
			ParentViewModel = parentViewModel;
			// Each row gets its model and this group as parent before Initialize runs. The parent
			// link is what lets later edits on the row reach the other selected rows.
			var items = model.PlanItems.Select(x =>
			{
				var vm = DependencyLocatorBase.DependencyContainer.Resolve<ScheduleShipOrderPlanViewModel>();
				vm.Model = x;
				vm.ParentViewModel = this;
				vm.Initialize();
				return vm;
			}).ToList();
			PlanItems = new ObservableRangeCollection<ScheduleShipOrderPlanViewModel>(items);
			// Must run after PlanItems is assigned, because UpdateZoneInfos reads it.
			UpdateZoneInfos();
		}

		#region Commands

		public DelegateCommand ReassignStopCommand => GetCommand<DelegateCommand>(() => ReassignStopCommand, ReassignStop);
		public bool SelectAll => _selectAll;
		public DelegateCommand ScheduleDayCommand => GetCommand<DelegateCommand>(() => ScheduleDayCommand, ScheduleDay);

		#endregion

		#region Properties

		public ShippingPlanSchedulingModel Model { get; }

		public ScheduleShipOrderDetailedPanelViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ScheduleShipOrderDetailedPanelViewModel>(value);
		}

		public bool ApproveShippingByThisDay
		{
			get
			{
				var currentDateItems = PlanItems;
				if (currentDateItems == null)
				{
					return false;
				}
				// CanEdit is true only for new plans, so the day counts as approvable when at
				// least one row is still new.
				var approvedPlan = currentDateItems.Where(x =>x.CanEdit).Any();

				return approvedPlan;
			}
		}

		public DateTime Date
		{
			get => Model.Date;
			set => SetProperty(() => Date, () => Model.Date, Model, value);
		}

		public ObservableRangeCollection<ZoneDayInfoModel> ZoneInfos
		{
			get => _zoneDayInfo;
			set { _zoneDayInfo = value; RaisePropertyChanged(() => ZoneInfos); }
		}

		public ObservableRangeCollection<ScheduleShipOrderPlanViewModel> PlanItems
		{
			get => _planItems;
			set { _planItems = value; RaisePropertyChanged(() => PlanItems); }
		}

		#endregion

		#region Methods

		public void UpdateZoneInfos()
		{
			var zonesInfo = new List<ZoneDayInfoModel>();
			// Rows without a zone name are left out. Example: zone "North" has three rows, two
			// with stop numbers, so its StopsCount is 2. A zone where no row has a stop is dropped
			// by the check below.
			var groups = PlanItems.Where(x => !string.IsNullOrEmpty(x.ShippingZone?.Name)).GroupBy(x => x.ShippingZone?.Name).ToList();
			foreach (var group in groups)
			{
				var model = new ZoneDayInfoModel
				{
					Name = group.Key,
					StopsCount = group.Count(x => x.StopName != null)
				};
				if (model.StopsCount > 0)
				{
					zonesInfo.Add(model);
				}
			}
			ZoneInfos = new ObservableRangeCollection<ZoneDayInfoModel>(zonesInfo);
			// Refreshes the ApproveShippingByThisDay binding after the rows have been recounted.
			CheckIsApprovedShipping();
		}

		public void CheckIsApprovedShipping() => RaisePropertyChanged(() => ApproveShippingByThisDay);

		public void ChangeTruckTypes(ScheduleShipOrderPlanViewModel viewModel)
		{
			foreach (var item in GetSelectedItems())
			{
				// The source row already holds the new value, so only the other selected rows are
				// assigned through their TruckType setters.
				if (item != viewModel)
				{
					item.TruckType = viewModel.TruckType;
				}
			}
		}

		public void ChangeDrivers(ScheduleShipOrderPlanViewModel viewModel)
		{
			foreach (var item in GetSelectedItems())
			{
				if (item != viewModel)
				{
					item.Driver = viewModel.Driver;
				}
			}
		}


		public void ChangeStopNames(ScheduleShipOrderPlanViewModel viewModel)
		{
			foreach (var item in GetSelectedItems())
			{
				// Every selected row is assigned, including the source row.
				item.StopName = viewModel.StopName;
			}
		}

		/// <summary>
		/// Returns a fresh list, or an empty one when PlanItems is null, so callers can assign row
		/// properties while looping.
		/// </summary>
		public IList<ScheduleShipOrderPlanViewModel> GetSelectedItems() => PlanItems == null ? new List<ScheduleShipOrderPlanViewModel>() : PlanItems.Where(x => x.Selected).ToList();

		#endregion

		#region Private methods

		private void ScheduleDay()
		{
			ParentViewModel.ApplyPlansByDate(Date);
		}

		private void ReassignStop()
		{
			// Replaces the collection with the rows sorted by zone name, then by stop number,
			// which raises PlanItems for the view.
			PlanItems = new ObservableRangeCollection<ScheduleShipOrderPlanViewModel>(PlanItems.OrderBy(x => x.ZoneName).ThenBy(x => x.StopName));
		}

		#endregion
	}
}

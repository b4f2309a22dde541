/*
 * Wraps one chart-of-account report row for binding: most properties read straight through to the
 * DTO in Model. Selection is kept on the row itself and reported back to the report view model
 * that owns it.
 */
using OMS.Models.Shared.Reports.QuickBooks;
using MireDex.Client.ViewModels;
using System;
using System.Linq.Expressions;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.QbReports.QbChartOfAccountReport
{
	public class QbChartOfAccountItemViewModel : NotificationObject<QbChartOfAccountReportListDto>, IBaseListItemModel, ISelectableItemViewModel
	{
		#region Private fields
		/// <summary>
		/// Held weakly so the row does not keep its parent alive, and ParentViewModel returns null
		/// once the parent is collected or was never set.
		/// </summary>
		private WeakReferenceEx<QbChartOfAccountReportViewModel> _parentViewModel;
		#endregion

		#region Public properties
		public QbChartOfAccountReportViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<QbChartOfAccountReportViewModel>(value);
		}

		public long? Id
		{
			get => Model.Id;
			set => SetProperty(() => Id, () => Model.Id, Model, value);
		}
		public string Name => Model.Name;
		public string AccountType => Model.AccountType;
		public EntitySyncStatus Status => Model.Status;
		public DateTime? LastSyncDate => Model.LastSyncDate;
		public DateTime? UpdateDate => Model.UpdateDate;
		public bool? NeedReSync => Model.NeedReSync;
		#endregion
		#region SelectableItemViewModel
		public bool Selected => _selected;
		private bool _selected;

		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}

		/// <summary>
		/// Setting through the interface also asks the parent to recompute its selection state.
		/// Calling SetSelection directly only updates this row and raises Selected.
		/// </summary>
		bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
		#endregion
	}
}

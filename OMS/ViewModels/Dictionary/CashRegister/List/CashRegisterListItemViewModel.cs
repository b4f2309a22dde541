/*
 * Wraps one CashRegisterListDto as a row of the cash register list, with read-only pass-through
 * fields except Id. It holds its parent list through a WeakReferenceEx, and every change of
 * Selected raises notification and then asks the parent to recompute SelectAll and the delete
 * command.
 */
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Dictionary.CashRegister.List
{
	public class CashRegisterListItemViewModel : NotificationObject<CashRegisterListDto>, IBaseListItemModel
	{
		public CashRegisterListViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<CashRegisterListViewModel>(value);
		}
		
		public bool Selected
		{
			get => _selected;
			set
			{
				_selected = value;
				RaisePropertyChanged(() => Selected);
				ParentViewModel?.CheckSelection();
			}
		}

		public long? Id
		{
			get => Model.Id;
			set => Model.Id = value;
		}
		
		public string Name => Model.Name;

		public string ChartOfAccountName => Model.ChartOfAccountName;
		public string WarehouseName => Model.WarehouseName;
		public bool Assigned => Model.Assigned;

		public string RegisterUID => Model.CashRegisterUid;
		
		private WeakReferenceEx<CashRegisterListViewModel> _parentViewModel;
		private bool _selected;
	}
}

/*
 * Wraps one purchase-order request list row for binding. The constructor reads each field from a
 * PurchaseOrderRequestListItemShortModel once, and the row keeps a selection flag that raises
 * change notifications. Selection set through ISelectableItemViewModel also asks the owning list
 * to recheck its select-all state.
 */
using System.Linq.Expressions;

using MireDex.Client.ViewModels;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.PurchaseOrder.Edit.RequestsList
{
	public class PurchaseOrderRequestListItemShortViewModel : NotificationObject, IBaseListItemModel, IIdModel, ISelectableItemViewModel
	{
		#region Private members
		private bool _selected;
		#endregion

		/// <summary>
		/// The model is read only here. The parent may be null, in which case selection changes
		/// reach no list.
		/// </summary>
		public PurchaseOrderRequestListItemShortViewModel(PurchaseOrderRequestListItemShortModel model, PurchaseOrderRequestListShortViewModel parent, bool selected = false)
		{
			Id = model.Id;
			ItemName = model.ItemName;
			Description = model.Description;
			SourceNumber = model.SourceNumber;
			CustomerName = model.CustomerName;
			ItemId = model.ItemId;
			VendorName = model.VendorName;
			VendorId = model.VendorId;
			Count = model.Count;

			Parent = parent;
			Selected = selected;
			CreatedBy = model.CreatedBy;
		}

		#region Protected properties
		public bool Selected
		{
			get => _selected;
			private set
			{
				_selected = value;
				RaisePropertyChanged(() => Selected);
			}
		}

		protected PurchaseOrderRequestListShortViewModel Parent { get; set; }
		#endregion

		#region Public properties
		public long? Id { get; set; }
		public long? ItemId { get; set; }
		public string ItemName { get; set; }
		public string Description { get; set; }
		public decimal Count { get; set; }
		public string SourceNumber { get; set; }
		public string CustomerName { get; set; }
		public long? VendorId { get; set; }
		public string VendorName { get; set; }
		public string CreatedBy { set; get; }

		#endregion

		/// <summary>
		/// Changes the flag and raises Selected without calling the parent, unlike the interface
		/// setter below.
		/// </summary>
		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}

		/// <summary>
		/// After storing the value, this asks the parent list to recompute its select-all state;
		/// the null-conditional skips that when there is no parent.
		/// </summary>
		bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); Parent?.CheckSelectAll(); } }
	}
}

/*
 * Wraps one item-receipt detail DTO as a row of the detail report. It exposes the order fields
 * read-only, keeps a selection flag and holds a weak link back to the owning report view model.
 */
using System;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Locators;


namespace OMS.ViewModels.Reports.ItemReceiptsDetailReport
{
	public class ItemReceiptsDetailReportItemViewModel : NotificationObject<ItemReceiptDetailListItemDto>, IBaseListItemModel
	{
		/// <summary>
		/// The parent is stored only through WeakReferenceEx, and ParentViewModel reads its Target,
		/// so the getter yields null until the setter has run.
		/// </summary>
		private WeakReferenceEx<ItemReceiptsDetailReportViewModel> _parentViewModel;

		private bool _selected;

		#region properties

		public ItemReceiptsDetailReportViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ItemReceiptsDetailReportViewModel>(value);
		}

		/// <summary>
		/// Id is the only writable property; its setter goes through SetProperty with Model.Id as
		/// the backing expression.
		/// </summary>
		public long? Id
		{
			get => Model.Id;
			set
			{
				SetProperty(() => Id, () => Model.Id, Model, value);
			}
		}

		public BusinessObjectType? OrderType => Model.OrderType;

		public DateTime? OrderDate => Model.OrderDate;
		/// <summary>
		/// OrderNumber and OrderTotal read the DTO's Number and Total fields under different names.
		/// </summary>
		public string OrderNumber => Model.Number;
		public string VendorName => Model.VendorName;
		public decimal? OrderTotal => Model.Total;
		public string WarehouseName => Model.WarehouseName;

		public bool Selected => _selected;

		#endregion properties

		/// <summary>
		/// Selection changes only through this method; the flag is written before the notification
		/// so bound listeners read the new value.
		/// </summary>
		public void SetSelection(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected);
		}
	}
}

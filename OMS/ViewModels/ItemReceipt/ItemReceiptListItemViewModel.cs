/*
 * Wraps one item receipt record as a list row, exposing its fields read-only apart from Id and
 * tracking whether the row is ticked. A change to the tick flows up to the owning
 * ItemReceiptListViewModel, which is held weakly and so may be absent. The row also opens linked
 * documents such as purchase or ship orders by their business object type.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Navigation;
using OMS.Resources;

namespace OMS.ViewModels.ItemReceipt
{
	public class ItemReceiptListItemViewModel : NotificationObject<ItemReceiptListItemModel>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
	{
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		/// <summary>
		/// Weak link to the owning list; it reads null when unset or collected, and the Selected
		/// setter's null checks cover that.
		/// </summary>
		private WeakReferenceEx<ItemReceiptListViewModel> _parentViewModel;
		private bool _selected;

		public ItemReceiptListItemViewModel(ITransactionNavigationHelper transactionNavigationHelper)
		{
			_transactionNavigationHelper = transactionNavigationHelper;
		}

		#region Commands

		public DelegateCommand OpenLinkedDocumentCommand =>
			GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

		/// <summary>
		/// Selection changes through SetSelection, which also raises the change notice; a tick
		/// re-checks the list's commands.
		/// </summary>
		public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); ParentViewModel?.ChildSelectionChanged(); } }
		/// <summary>
		/// Reads go to the field, but writes go through the public setter, so a tick made through
		/// the interface still notifies the parent list.
		/// </summary>
		bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

		#endregion

		public ItemReceiptListViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ItemReceiptListViewModel>(value);
		}

		public long? Id
		{
			get => Model.Id;
			// Id is the only writable model field; the change goes through SetProperty with the
			// wrapped Model as its target.
			set => SetProperty(() => Id, () => Model.Id, Model, value);
		}

		public DateTime? PODate => Model.PODate;
		public string Number => Model.Number;
		public decimal Total => Model.Total;
		public long? VendorId => Model.VendorId;
		public string VendorName => Model.VendorName;
		public string DeliveryDateString => Model.DeliveryDateString;
		public CostChangeIndicator CostChangeIndicator => Model.CostChangeIndicator;
		public string TruckingInfo => Model.TruckingInfo;
		public DateTime? ReceiptReturnDate => Model.ReceiptReturnDate;
		public ItemReceiptStatus Status => Model.Status;

		public OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptType Type => Model.Type;

		public string WarehouseName => Model.WarehouseName;

		public IList<NameModel> PurchaseOrders => Model.PurchaseOrders;

		public IList<NameModel> ShipOrders => Model.ShipOrders;

		public List<BrandDto> Brands => Model.Brands;

		public List<NameDescriptionDto> Categories => Model.Categories;

		public string ReferenceNumber => Model.ReferenceNumber;

		public string ContainerNumber => Model.ContainerNumber;
		public IList<NameDto> VendorPONumbers => Model.VendorPONumbers;

		/// <summary>
		/// Calling this directly changes the tick and raises its change notice, but it neither
		/// re-checks the parent's commands nor calls ChildSelectionChanged.
		/// </summary>
		public void SetSelection(bool isSelected)
		{
			_selected = isSelected;
			RaisePropertyChanged(() => Selected);
		}

		private void OpenLinkedDocument(INameModel model)
		{
			// A null link or a link without an Id does nothing.
			if (model?.Id is null) return;

			_transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
		}
	}
}

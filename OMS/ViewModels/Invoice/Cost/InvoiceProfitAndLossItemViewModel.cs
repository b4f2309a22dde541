/*
 * Wraps one invoice profit-and-loss line for display. It exposes the model's values and derives
 * per-piece and total costs, net value and net percent from them. The derived figures chain
 * together: ItemCost feeds TotalCostPerPieceQty, which feeds TotalCostMultipliedByQty, NetValue,
 * TotalNetValue and NetPercent. CalculateAmount raises change notifications for most of them
 * because they are computed, not stored. The parent view model supplies the commission flags and
 * the detailed cost panel that the open commands drive. Group header rows hold GroupItems, whose
 * IsHidden flags the collapse command toggles together.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Invoice.Cost;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.Invoice.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.ViewModels.Invoice.Cost
{
	public class InvoiceProfitAndLossItemViewModel : EditViewModel<InvoiceProfitAndLossItemModel>, 
		IOrderItemRowNumber, IInvoiceProfitAndLossItem, ISelectableItemViewModel
	{
		/// <summary>
		/// ParentViewModel is read without a null check by CommissionPerPiece, NetPercent and the
		/// open commands, so it must be set and still alive before they are evaluated.
		/// </summary>
		private WeakReferenceEx<InvoiceProfitAndLossViewModel> _parentViewModel;
		private bool _selected;
		private int? _rowOrderNumber;
		private int? _rowOrderNumberGroupEndNumber;
		private bool _isHeader;
		private bool _isEmptyItem;
		private bool _isItemsHidden;
		private bool _isHidden;

		public InvoiceProfitAndLossItemViewModel(IValidationManager validationManager, NavigationManager navigationManager,
			ViewParams viewParams, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
		{
		}

		public DelegateCommand OpenActualCostInfoCommand => GetCommand(() => OpenActualCostInfoCommand, OpenActualCostInfo);

		public DelegateCommand OpenOtherCostInfoCommand => GetCommand(() => OpenOtherCostInfoCommand, OpenOtherCostInfo, CanOpenOtherCostInfo);

		public InvoiceProfitAndLossViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set
			{
				_parentViewModel = new WeakReferenceEx<InvoiceProfitAndLossViewModel>(value);
			}
		}

		public int? RowOrderNumber { get => _rowOrderNumber; set => SetProperty(() => RowOrderNumber, ref _rowOrderNumber, value); }

		public int? RowOrderNumberGroupEndNumber { get => _rowOrderNumberGroupEndNumber; set => SetProperty(() => RowOrderNumberGroupEndNumber, ref _rowOrderNumberGroupEndNumber, value); }

		public bool IsNew => !Model.Id.HasValue;

		public SellingItemModel Item => Model.Item;

		/// <summary>
		/// Returns null when there is no item or the item is not an inventory or assembly type;
		/// otherwise it sums this store's stock and other stores' stock.
		/// </summary>
		public decimal? AvailableInStock
		{
			get
			{
				if (Item == null)
				{
					return null;
				}

				if (Item.Type.IsInventoryOrAssembly() == false)
				{
					return null;
				}

				return Item.InStock + Item.OtherStoreInStock;
			}
		}

		public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

		public List<OrderDescriptionModel> Descriptions => Model.Descriptions;

		public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

		public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;

		public bool IsCasedUom => (UnitOfMeasure?.IsCased ?? false);

		public decimal TotalCostWithoutCommissionMultipliedByQty => Model.TotalCostWithoutCommissionMultipliedByQty;

		public decimal? Qty => Model.Qty;

		public decimal? EstimateCost { get => Model.EstimateCost; set => Model.EstimateCost = value; }

		/// <summary>
		/// Rounds the margin between actual and estimated cost away from zero.
		/// </summary>
		public decimal CostDiff => RoundHelper.RoundTotal(CustomerPriceHelper.CalculateMargin(ActualCost, EstimateCost, false), MidpointRounding.AwayFromZero);

		public decimal? ActualCost => Model.ActualCost;

		public decimal EstimateLabor => Model.EstimateLabor;

		public decimal ActualLabor => Model.ActualLabor;

		/// <summary>
		/// A missing actual cost counts as zero, so ActualCost null with ActualLabor 5 gives 5.
		/// </summary>
		public decimal ItemCost => ActualCost.GetValueOrDefault() + ActualLabor;

		public decimal LinkExpense => Model.LinkExpense;

		/// <summary>
		/// A null document list makes the comparison null &gt; 0, which is false.
		/// </summary>
		public bool ActualCostFromInventoryAdjustment => ActualCostDocuments?.Count(x => x.OrderType == BusinessObjectType.InventoryCostAdjustment) > 0;

		public decimal? Commission => Model.Commission;

		/// <summary>
		/// Returns zero when the commission is null or zero, or when the parent hides commissions.
		/// Otherwise it spreads the commission over the quantity, with a null or zero Qty treated
		/// as 1: Commission 30 and Qty 4 give 7.5, while Qty 0 gives 30.
		/// </summary>
		public decimal CommissionPerPiece
		{
			get
			{
				if (Commission == null || Commission == 0 || !ParentViewModel.ShowCommission)
				{
					return 0;
				}

				var qty = Qty ?? 1;

				if (Qty == null || Qty == 0)
				{
					qty = 1;
				}

				return Commission.Value / qty;
			}
		}

		/// <summary>
		/// Includes labor through ItemCost, whereas EstimatedTotalCost and ActualTotalCost below
		/// leave labor out.
		/// </summary>
		public decimal TotalCostPerPieceQty => ItemCost + LinkExpense + CommissionPerPiece;

		public decimal TotalCostMultipliedByQty => TotalCostPerPieceQty * Qty.GetValueOrDefault();

		public decimal EstimatedTotalCost => EstimateCost.GetValueOrDefault() + LinkExpense + CommissionPerPiece;

		public decimal ActualTotalCost => ActualCost.GetValueOrDefault() + LinkExpense + CommissionPerPiece;

		public decimal? SalePrice => Model.SalePrice;

		public decimal? DiscountAmount => Model.DiscountAmount;

		public decimal? DiscountRate => Model.DiscountRate;

		public IList<ActualCostDocumentModel> ActualCostDocuments => Model.ActualCostDocuments;

		public decimal? TotalSalePrice => Model.TotalSalePrice;

		public decimal? TotalAmount => Model.TotalAmount;

		/// <summary>
		/// Per-piece net, with a null or zero quantity treated as 1: TotalAmount 100, Qty 4 and
		/// TotalCostPerPieceQty 20 give 25 - 20 = 5.
		/// </summary>
		public decimal NetValue
		{
			get
			{
				var quantity = 1.0m;

				if (Qty != null && Qty != decimal.Zero)
				{
					quantity = Qty.Value;
				}

				return RoundHelper.RoundTotal(((TotalAmount ?? 0) / quantity) - TotalCostPerPieceQty, MidpointRounding.AwayFromZero);
			}
		}

		public string OriginalSKU => Item?.AdditionalInfo?.SKUNumber;

		/// <summary>
		/// Whole-line net; a missing TotalAmount counts as zero, so the result is the negative
		/// total cost. With the numbers above, 100 - 20 * 4 = 20.
		/// </summary>
		public decimal TotalNetValue => RoundHelper.RoundTotal((TotalAmount ?? 0) - TotalCostMultipliedByQty, MidpointRounding.AwayFromZero);

		/// <summary>
		/// Returns zero when there is no TotalAmount. Otherwise it compares per-piece amount with
		/// per-piece cost, passing the parent's UseMarkupForCommissions flag through.
		/// </summary>
		public decimal NetPercent
		{
			get
			{
				if (TotalAmount == null)
				{
					return decimal.Zero;
				}

				var quantity = 1.0m;

				if (Qty != null && Qty != decimal.Zero)
				{
					quantity = Qty.Value;
				}

				return RoundHelper.RoundTotal(CustomerPriceHelper.CalculatePercentByRate(TotalAmount.Value / quantity, TotalCostPerPieceQty, ParentViewModel.UseMarkupForCommissions, true), MidpointRounding.AwayFromZero);
			}
		}

		public bool IsEmptyItem { get => _isEmptyItem; set => SetProperty(() => IsEmptyItem, ref _isEmptyItem, value); }

		public string ChannelName => Model.ChannelName;

		public bool IsHeader { get => _isHeader; set => SetProperty(() => IsHeader, ref _isHeader, value); }

		/// <summary>
		/// The derived totals have no setters, so bindings see new values only through these
		/// notifications; call this after the model's cost or quantity fields change.
		/// EstimatedTotalCost and ActualTotalCost are not raised here.
		/// </summary>
		public void CalculateAmount()
		{
			RaisePropertyChanged(() => ItemCost);
			RaisePropertyChanged(() => TotalCostMultipliedByQty);
			RaisePropertyChanged(() => TotalCostPerPieceQty);
			RaisePropertyChanged(() => NetValue);
			RaisePropertyChanged(() => TotalNetValue);
			RaisePropertyChanged(() => NetPercent);
			RaisePropertyChanged(() => CostDiff);
		}

		/// <summary>
		/// The tab is selected before Show so the panel opens on cost details; both open handlers
		/// hand the whole model to the panel.
		/// </summary>
		private void OpenActualCostInfo()
		{
			ParentViewModel.CostDetailedPanel.SelectedTabMenu = SaleOrderCostItemsDetailedPanelTabMenu.CostDetails;
			ParentViewModel.CostDetailedPanel.Show(Model);
		}

		/// <summary>
		/// Enabled only when the model has at least one linked expense; a null list leaves the
		/// command disabled.
		/// </summary>
		private bool CanOpenOtherCostInfo()
		{
			return Model.LinkedExpenses?.Count > 0;
		}

		private void OpenOtherCostInfo()
		{
			ParentViewModel.CostDetailedPanel.SelectedTabMenu = SaleOrderCostItemsDetailedPanelTabMenu.OtherCost;
			ParentViewModel.CostDetailedPanel.Show(Model);
		}

		public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

		public bool IsItemsHidden
		{
			get { return _isItemsHidden; }
			// Unlike the SetProperty-backed fields, this setter raises a change notification even
			// when the value is unchanged.
			set
			{
				_isItemsHidden = value;
				RaisePropertyChanged(() => IsItemsHidden);
			}
		}

		/// <summary>
		/// Must be non-null before ChangeItemsVisibility runs, because that method iterates it
		/// directly.
		/// </summary>
		public IList<InvoiceProfitAndLossItemViewModel> GroupItems { get; set; }

		public bool IsGroupHeader => Model.IsGroupHeader;

		public long? GroupId => Model.GroupId;

		public bool IsHidden
		{
			get { return _isHidden; }
			set
			{
				_isHidden = value;
				RaisePropertyChanged(() => IsHidden);
			}
		}

		public decimal? OrderedInGroup => Model.OrderedInGroup;

		/// <summary>
		/// Marks each child hidden when isVisible is false and visible when it is true, then stores
		/// the inverse in IsItemsHidden.
		/// </summary>
		public void ChangeItemsVisibility(bool isVisible)
		{
			foreach (var childItem in GroupItems)
			{
				childItem.IsHidden = !isVisible;
			}

			IsItemsHidden = !isVisible;
		}

		/// <summary>
		/// Passing the current IsItemsHidden as isVisible toggles the group: hidden children become
		/// visible and the flag flips to false, and the reverse when they were shown.
		/// </summary>
		private void CollapseItems()
		{
			ChangeItemsVisibility(IsItemsHidden);
		}
	}
}

/*
 * Represents one selectable item row in a barcode label print list, wrapping a selling item with
 * an editable rate, label count and note. Initialization loads the item's barcodes through the
 * barcode service. It then sets the model's barcode to the one flagged as default for print, or
 * else to the first barcode. Selection changes made through Selected are reported to the parent
 * list, which is held only by weak reference.
 */
using OMS.Models.Shared.Item.SellingItem;
namespace OMS.ViewModels.Item.Labels;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Remote.Services.Item;
using MireDex.Client.Utils;
using ViewModels.Core.Attributes;
using ViewModels.Core.Base;
using OMS.Models.Shared.Item.SellingItem;
using Shared.Common.Models;
using Shared.Common;
using ViewModels.Core.Navigation;
using ViewModels.Core.Validation;
using Utils.Helpers.Messenger;

public class PrintItemLabelWithBarcodeSelectionListItemViewModel
	: EditViewModel<SellingItemModel>,
	  ISelectableItemViewModel
{
	private readonly ItemBarcodeService _itemBarcodeService;
	/// <summary>
	/// Weak reference, so the row does not keep its parent list alive; ParentViewModel returns null
	/// when no parent was set or the target is gone.
	/// </summary>
	private WeakReferenceEx<PrintItemLabelWithBarcodeSelectionListViewModel> _parentViewModel;
	private List<string> _barcodes;
	private string _defaultForPrintBarcode;
	private decimal? _rate;
	private int? _labelsCount;
	private string _note;
	private bool _selected;

	public PrintItemLabelWithBarcodeSelectionListItemViewModel(
		IValidationManager validationManager,
		ViewParams viewParams,
		NavigationManager navigationManager,
		Messenger messenger,
		ItemBarcodeService itemBarcodeService) : base(validationManager, viewParams, navigationManager, messenger)
	{
		_itemBarcodeService = itemBarcodeService;
	}

	/// <summary>
	/// A row for the given item, with the services of the application container.
	/// </summary>
	public PrintItemLabelWithBarcodeSelectionListItemViewModel(SellingItemModel model)
		: this(ViewModels.Core.Locators.DependencyLocatorBase.Resolve<IValidationManager>(),
			ViewModels.Core.Locators.DependencyLocatorBase.Resolve<ViewParams>(),
			ViewModels.Core.Locators.DependencyLocatorBase.Resolve<NavigationManager>(),
			ViewModels.Core.Locators.DependencyLocatorBase.Resolve<Messenger>(),
			ViewModels.Core.Locators.DependencyLocatorBase.Resolve<ItemBarcodeService>())
	{
		Model = model;
	}

	public PrintItemLabelWithBarcodeSelectionListViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<PrintItemLabelWithBarcodeSelectionListViewModel>(value);
	}

	public string Name => Model.Name;

	public string Description => Model.Description;

	public List<string> Barcodes => _barcodes;

	public string Barcode => Model.Barcode;

	public decimal? Rate { get => _rate; set => SetProperty(() => Rate, ref _rate, value); }

	[NotNegativeRule]
	public int? LabelsCount { get => _labelsCount; set => SetProperty(() => LabelsCount, ref _labelsCount, value); }

	[StringLengthRule(25, null)]
	public string Note { get => _note; set => SetProperty(() => Note, ref _note, value); }

	/// <summary>
	/// The parent's SelectionChanged is called after SetProperty on every set, and skipped when
	/// there is no parent.
	/// </summary>
	public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.SelectionChanged(); } }

	public void SelectInternal(
		bool value)
	{
		// Writes the field directly, so unlike Selected it raises the change notice but never
		// calls the parent's SelectionChanged.
		_selected = value;
		RaisePropertyChanged(() => Selected);
	}

	protected override async Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();

		await LoadBarcodes();

		// Example: barcodes A and B with B flagged give B; with no flag, A. With no Id, Barcodes
		// stays null and the model's barcode becomes null.
		Model.Barcode = !string.IsNullOrEmpty(_defaultForPrintBarcode) 
			? _defaultForPrintBarcode 
			: Barcodes?.FirstOrDefault();

		return true;
	}

	private async Task LoadBarcodes()
	{
		// Without an Id there is nothing to look up, so the barcode list and default are left as
		// they were.
		if (!Id.HasValue)
		{
			return;
		}

		var barcodes = await _itemBarcodeService.LoadByItemId(Id.Value);
		_barcodes = new List<string>(barcodes.Select(x => x.Barcode));
		// If several barcodes carry the flag, the first in the returned order wins; if none does,
		// this is null.
		_defaultForPrintBarcode = barcodes.FirstOrDefault(x => x.DefaultForPrint)?.Barcode;
	}
}

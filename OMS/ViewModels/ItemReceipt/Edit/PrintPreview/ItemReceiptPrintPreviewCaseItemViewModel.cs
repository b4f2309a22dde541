/*
 * Row view model for a case item whose label carries a barcode. After the base initialization it
 * loads the item's barcodes from the barcode service and picks the one to print. It loads them
 * again when the barcode editing window closes.
 */
using System.Collections.Generic;
using OMS.Domain.Models.ItemReceipt.PrintPreview;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using OMS.Navigation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using System.Threading.Tasks;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;

namespace OMS.ViewModels.ItemReceipt.Edit.PrintPreview
{
	public partial class ItemReceiptPrintPreviewCaseItemViewModel : ItemReceiptPrintPreviewItemViewModel<ItemReceiptPrintPreviewItemModel>
	{
		private readonly ItemBarcodeService _itemBarcodeService;
		
		private List<string> _barcodes;
		private string _defaultForPrintBarcode;
		private string _note;
		private bool _notNeedBarcode;
		private DynamicDictionaryItemDto _selectedUOMDynamicDictionary;
		
		public ItemReceiptPrintPreviewCaseItemViewModel(
			IValidationManager validationManager, 
			ViewParams viewParams, 
			NavigationManager navigationManager, 
			Messenger messenger,
			NavigationExplorer navigationExplorer,
			ItemBarcodeService itemBarcodeService) : base(validationManager, viewParams, navigationManager, messenger, navigationExplorer)
		{
			_itemBarcodeService = itemBarcodeService;
		}

		/// <summary>
		/// Null until LoadBarcodes has run during initialization.
		/// </summary>
		public List<string> Barcodes => _barcodes;
		
		public decimal? QtyPerUom => Model.QtyPerUom;

		public bool NotNeedBarcode => _notNeedBarcode;

		/// <summary>Штрихкод</summary>
		public string Barcode => Model.Barcode;
		
		/// <summary>Примечание</summary>
		[StringLengthRule(25)]
		public string Note { get => _note; set => SetProperty(() => Note, ref _note, value); }
		
		/// <summary>Выбранный УОИ</summary>
		public DynamicDictionaryItemDto SelectedUOMDynamicDictionary => _selectedUOMDynamicDictionary;

		protected override async Task<bool> InitializeInternal()
		{
			await base.InitializeInternal();
			await LoadBarcodes();
			// A barcode flagged as default for print wins; otherwise the first loaded one is used.
			// Example: with barcodes A and B where B is flagged, the result is B; with none
			// flagged it is A; with no barcodes it is null.
			Model.Barcode = !string.IsNullOrEmpty(_defaultForPrintBarcode) ? _defaultForPrintBarcode : Barcodes.FirstOrDefault();
			// Rows not set to print a receipt need no receipt count.
			NotNeedReceiptCount = !PrintReceipt;
			return true;
		}

		protected override void PrintReceiptAdditionalAction()
		{
			_notNeedBarcode = !PrintReceipt;
		}

		/// <summary>
		/// Only the list and the default are reloaded; Model.Barcode keeps the value chosen at
		/// initialization.
		/// </summary>
		protected override async Task RefreshAfterCloseBarcodes()
		{
			await LoadBarcodes();
		}

		private async Task LoadBarcodes()
		{
			var barcodes = await _itemBarcodeService.LoadByItemId(Model.ItemId);
			_barcodes = new List<string>(barcodes.Select(x => x.Barcode));
			// Null when no barcode is flagged, so initialization falls back to the first one.
			_defaultForPrintBarcode = barcodes.FirstOrDefault(x => x.DefaultForPrint)?.Barcode;
		}
	}
}

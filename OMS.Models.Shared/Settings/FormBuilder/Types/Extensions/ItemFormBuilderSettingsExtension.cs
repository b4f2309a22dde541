  /*
   * Fills a FormBuilderSettingsItemModel's two display-selector lists with the screen and PDF
   * choices for one kind of item field, using one extension method per field kind. Each method
   * returns without change when the model is null. It then assigns a new list to
   * DisplayOnUiSelectorOptions and adds DisplaySelectorItemModel entries, each pairing a
   * DisplaySelectorType with a display label. All but SetupUomSettingsOptions then do the same for
   * DisplayOnPdfSelectorOptions. The lists are replaced rather than appended to, so after several
   * calls on one model the screen list holds only the last call's options, and so does the PDF
   * list unless that last call was SetupUomSettingsOptions.
   */
  using System.Collections.Generic;
  using static System.Net.Mime.MediaTypeNames;
  using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
  
  namespace OMS.Models.Shared.Settings.FormBuilder.Types.Extensions
  {
      /// <summary>
      /// The class holds only static methods and no fields, so it keeps no state between calls.
      /// Each method changes the model passed to it in place and returns nothing.
      /// </summary>
      public static class ItemFormBuilderSettingsExtension
      {
          /// <summary>
          /// Gives units-per-case the widest set of choices: six screen options and eleven PDF
          /// options. The eleven PDF entries are repeated, in the same order, in
          /// SetupNumOfCasesSelectorOptions. They are separate literals, so editing one list does
          /// not change the other.
          /// </summary>
          public static void SetupUnitsPerCaseSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              // A null model makes the call a no-op instead of throwing a NullReferenceException
              // on the property assignments below. Every method in this class uses the same guard.
              if (model == null)
              {
                  return;
              }
  
              // A fresh list replaces any existing one, so entries from an earlier Setup call are
              // dropped rather than duplicated. Entries keep the order of the Add calls that
              // follow.
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemList, "Item List"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.InventoryCaseFlow, "Inventory"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.CustomerCaseFlow, "Customer Flow"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.CustomerCaseFlowPos, "POS"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.VendorCaseFlow, "Vendor Flow"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemUpload, "Item Upload"));
  
              // The PDF list is built only after the screen list is complete. The two lists are
              // separate objects, so adding to one never changes the other.
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.SaleOrderPdf, "Sale Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.InvoicePdf, "Invoice"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ShipOrderPdf, "Ship Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.PickOrderPdf, "Pick Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.CustomerCreditPdf, "Customer Credit"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.PurchaseOrderPdf, "Purchase Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.SltPdf, "Shipment Load Tracking"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemReceiptPdf, "Item Receipt"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.BillPdf, "Bill"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.TransferOrderPdf, "Transfer Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.VendorCaseFlow, "Vendor Flow"));
          }
  
          /// <summary>
          /// Produces the same result as SetupUnitsPerCaseSelectorOptions except for the screen
          /// list. That list has four entries because ItemList and ItemUpload are left out. The PDF
          /// list matches the units-per-case one entry for entry.
          /// </summary>
          public static void SetupNumOfCasesSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              // The screen list holds the four flow screens in this order: Inventory, Customer
              // Flow, POS, Vendor Flow.
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.InventoryCaseFlow, "Inventory"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.CustomerCaseFlow, "Customer Flow"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.CustomerCaseFlowPos, "POS"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.VendorCaseFlow, "Vendor Flow"));
  
              // Eleven PDF entries, in the same order as the units-per-case PDF list.
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.SaleOrderPdf, "Sale Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.InvoicePdf, "Invoice"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ShipOrderPdf, "Ship Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.PickOrderPdf, "Pick Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.CustomerCreditPdf, "Customer Credit"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.PurchaseOrderPdf, "Purchase Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.SltPdf, "Shipment Load Tracking"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemReceiptPdf, "Item Receipt"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.BillPdf, "Bill"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.TransferOrderPdf, "Transfer Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.VendorCaseFlow, "Vendor Flow"));
          }
  
  
          /// <summary>
          /// Offers only the two item screens, ItemEdit and then ItemList, and no PDF choices.
          /// </summary>
          public static void SetupCartonWeightSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemEdit, "Item Edit"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemList, "Item List"));
  
              // The PDF list is set to an empty list, not null, so code that reads
              // DisplayOnPdfSelectorOptions after this call can enumerate it and finds zero
              // options. This also clears any PDF options left by an earlier Setup call on the
              // same model.
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
          }
  
          /// <summary>
          /// The screen list is the units-per-case screen list without POS, giving five entries.
          /// The PDF list is a shorter four-entry set that begins with Pick Order.
          /// </summary>
          public static void SetupCasePerPalletSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              // ItemList comes first here, then the three flow screens without POS, then
              // ItemUpload last.
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemList, "Item List"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.InventoryCaseFlow, "Inventory"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.CustomerCaseFlow, "Customer Flow"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.VendorCaseFlow, "Vendor Flow"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemUpload, "Item Upload"));
  
              // These four PDF entries, in this order, are also produced by
              // SetupNumOfPalletsSelectorOptions.
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.PickOrderPdf, "Pick Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.InvoicePdf, "Invoice"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.TransferOrderPdf, "Transfer Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.VendorCaseFlow, "Vendor Flow"));
          }
  
          /// <summary>
          /// Offers three screen options, the Inventory, Customer and Vendor flow screens, with no
          /// ItemList or ItemUpload. The four PDF options match case-per-pallet.
          /// </summary>
          public static void SetupNumOfPalletsSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              // This is the case-per-pallet screen list with ItemList and ItemUpload removed, so
              // it has three entries.
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.InventoryCaseFlow, "Inventory"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.CustomerCaseFlow, "Customer Flow"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.VendorCaseFlow, "Vendor Flow"));
  
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.PickOrderPdf, "Pick Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.InvoicePdf, "Invoice"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.TransferOrderPdf, "Transfer Order"));
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.VendorCaseFlow, "Vendor Flow"));
          }
  
          /// <summary>
          /// This method, SetupSqFtPerCaseSelectorOptions and SetupSqFtPerPalletSelectorOptions
          /// build identical results: ItemEdit, ItemList and ItemUpload on screen, in that order,
          /// and an empty PDF list.
          /// </summary>
          public static void SetupWeightPerPalletSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              // This list differs from the carton-weight screen list only by the added ItemUpload
              // entry.
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemEdit, "Item Edit"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemList, "Item List"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemUpload, "Item Upload"));
  
              // An empty PDF list rather than null, as in SetupCartonWeightSelectorOptions. Any
              // earlier PDF choices on the model are discarded.
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
          }
  
          /// <summary>
          /// The output is identical to SetupWeightPerPalletSelectorOptions: three screen options
          /// and no PDF options.
          /// </summary>
          public static void SetupSqFtPerCaseSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemEdit, "Item Edit"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemList, "Item List"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemUpload, "Item Upload"));
  
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
          }
          /// <summary>
          /// The output is again identical to SetupWeightPerPalletSelectorOptions. The three
          /// methods are separate code, so changing one leaves the other two as they are.
          /// </summary>
          public static void SetupSqFtPerPalletSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemEdit, "Item Edit"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemList, "Item List"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemUpload, "Item Upload"));
  
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
          }
  
          /// <summary>
          /// Offers two screen options, ItemList and then ItemUpload, with no ItemEdit entry and an
          /// empty PDF list.
          /// </summary>
          public static void SetupPiecesPerUnitSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemList, "Item List"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemUpload, "Item Upload"));
  
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
          }
  
          /// <summary>
          /// Each list ends up with exactly one entry of the same type and label.
          /// </summary>
          public static void SetupPiecesQtySelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              // Screen list: one entry, created with its own new call.
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.SaleOrderPdf, "Sale Order"));
  
              // The PDF entry is a separate DisplaySelectorItemModel instance from the screen
              // entry, so changing one object does not affect the other list.
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.SaleOrderPdf, "Sale Order"));
          }
  
          /// <summary>
          /// Builds the same two one-entry lists as SetupPiecesQtySelectorOptions. Each list gets
          /// its own entry object.
          /// </summary>
          public static void SetupRatePerPieceSelectorOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.SaleOrderPdf, "Sale Order"));
  
              model.DisplayOnPdfSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnPdfSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.SaleOrderPdf, "Sale Order"));
          }
  
          /// <summary>
          /// Unlike every other method here, this one never assigns DisplayOnPdfSelectorOptions.
          /// The PDF list keeps whatever the model already held, which may be null or may be
          /// options left by an earlier Setup call on the same model. To reset PDF choices, assign
          /// that property separately.
          /// </summary>
          public static void SetupUomSettingsOptions(this FormBuilderSettingsItemModel model)
          {
              if (model == null)
              {
                  return;
              }
  
              // Only the screen list is rebuilt, with ItemEdit followed by ItemUpload. Any earlier
              // screen entries are dropped, as in the other methods.
              model.DisplayOnUiSelectorOptions = new List<DisplaySelectorItemModel>();
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemEdit, "Item Edit"));
              model.DisplayOnUiSelectorOptions.Add(new DisplaySelectorItemModel(DisplaySelectorType.ItemUpload, "Item Upload"));
          }
  
      }
  }

using OMS.CashRegister.Abstraction;
using OMS.Checkout.Models;
using OMS.Client.Data.ClientBridge.Services.Item;
using OMS.Core.Extensions;
using OMS.Core.Shared.Dialog;
using OMS.Core.Shared.Dialog.Flyouts;
using OMS.Device.Servicing;
using OMS.Domain.Models.Item;
using OMS.Missing;
using OMS.Models.Item;
using OMS.Models.Shared.Filters.Base;
using OMS.Models.Shared.Filters.Item;
using OMS.Models.Shared.ViewModels.Files;
using OMS.Shared.Common.Enums.Ecommerce;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.AbstractClasses;
using OMS.UnitOfMeasure.Dialogs.ViewModels;
using OMS.UnitOfMeasure.Items.Views.ViewModels.ItemUOM;
using OMS.ViewModels.Config;
using OMS.ViewModels.Core.Actions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.ButtonSection;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Toast;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Dialogs;
using OMS.ViewModels.Core.Dialogs.Input;
using OMS.ViewModels.Core.Extensions;
using OMS.ViewModels.Core.Flyouts;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder.Base;
using OMS.ViewModels.Core.Settings.FormBuilder.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.ViewModels.View;
using OMS.ViewModels.DetailedPanel.Item.CandyRack;
using OMS.ViewModels.Files;
using OMS.ViewModels.Invoice.Warehouse;
using OMS.ViewModels.Item.Common;
using OMS.ViewModels.Item.Common.Base;
using OMS.ViewModels.Item.Common.Dialogs.Queue;
using OMS.ViewModels.Item.DetailedPanel;
using OMS.ViewModels.Item.DetailedPanel.Channels;
using OMS.ViewModels.Item.DetailedPanel.Common;
using OMS.ViewModels.Item.DetailedPanel.Components;
using OMS.ViewModels.Item.DetailedPanel.ECommerce;
using OMS.ViewModels.Item.DetailedPanel.Misc;
using OMS.ViewModels.Item.DetailedPanel.Programs;
using OMS.ViewModels.Item.DetailedPanel.Sales;
using OMS.ViewModels.Item.DetailedPanel.Superseded;
using OMS.ViewModels.Item.DetailedPanel.VariantItem;
using OMS.Domain.Models.Schedule.Common.Enums;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Client.Data.AbstractClasses;
using OMS.Client.Data.ClientBridge.Services;
using OMS.CashRegister;
using OMS.ViewModels.Checkout;
using OMS.Client.Data.Models.TabsController;
using OMS.Core.Interfaces;
using OMS.Domain.Models.Orders.Base;
using OMS.Extension.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Configs;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Invoice;
using OMS.Shared.Common.Helpers.Csv;
using OMS.Server.ApiResponse;
using OMS.UnitOfMeasure.Items;
using OMS.Utils.AbstractClasses;
using OMS.Utils.Dialogs;
using OMS.Utils.Extensions;
using OMS.ViewModels.Checkout.Misc;
using OMS.ViewModels.Core.Dialogs.Order;
using OMS.ViewModels.Core.File;
using OMS.ViewModels.Core.Locators.Settings;
using OMS.ViewModels.Core.Progress.Dialog;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.More.Helpers;
using OMS.ViewModels.Core.ViewModels.Contracts;
using OMS.ViewModels.Core.XtraGrid;
using OMS.ViewModels.Invoice;
using OMS.ViewModels.Invoice.Sales;
using OMS.ViewModels.Item.Common.ItemServices;
using OMS.ViewModels.Item.Common.Models;
using OMS.ViewModels.Item.Common.Predicates;
using OMS.ViewModels.Item.Common.TreeRows;
using OMS.ViewModels.Item.DetailedPanel.Accounting;
using OMS.ViewModels.Item.DetailedPanel.Base;
using OMS.ViewModels.Item.DetailedPanel.Components.FindComponent;
using OMS.ViewModels.Item.DetailedPanel.DropVariants;
using OMS.ViewModels.Item.DetailedPanel.Ecommerce;
using OMS.ViewModels.Item.DetailedPanel.Filters;
using OMS.ViewModels.Item.DetailedPanel.Misc.NoteCalendar;
using OMS.ViewModels.Item.DetailedPanel.Program.CustomerPrice;
using OMS.ViewModels.Item.DetailedPanel.Sales.Dropship;
using OMS.ViewModels.Item.DetailedPanel.Settings;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.Actions;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.ColumnPicker;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.XtraGrid;
using OMS.ViewModels.Item.List.AgGridTree;
using OMS.ViewModels.Item.MenuButtonCommands;
using OMS.ViewModels.Item.TextTemplates;
using OMS.XpfSetters;
using OMS.ViewModels.WarehouseShipment;
using OMS.Locators;
using OMS.Models.Schedule;
using OMS.Models.Shared.Settings;
using OMS.Quoting.Models;
using OMS.Shared.Common.Enums.Activity;
using OMS.Shared.Common.Enums.BarcodeFormat;
using OMS.Shared.Common.Enums.DefaultDisplayAttributeValue;
using OMS.Shared.Common.Enums.DocumentAddition;
using OMS.Shared.Common.Enums.Entity;
using OMS.Shared.Common.Enums.File;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Attachment;
using OMS.ViewModels.Communication;
using OMS.ViewModels.Contacts;
using OMS.ViewModels.File;
using OMS.ViewModels.Item.DetailedPanel.Statuses;
using OMS.ViewModels.Item.List.AvailabilityChecker.Dialogs;
using OMS.ViewModels.Warehouses;
using OMS.Utils.Tasks;
using OMS.Quoting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Management.Automation;
using System.Net.Http;
using System.Threading.Tasks;
using DevExpress.Xpf.Grid;
using OMS.Abstraction;
using OMS.Core.Base.Extensions;
using OMS.Core.Data.Remote;
using OMS.Core.Helpers;
using OMS.Core.Interface;
using OMS.Core.Shared;
using OMS.Core.UI.Themes.Orientation;
using OMS.Device.Scale;
using OMS.Device.Servicing.Shared.DTO;
using OMS.Device.Servicing.Shared.EventArgs;
using OMS.Device.Servicing.Shared.Exceptions;
using OMS.Device.Servicing.Shared.Interface;
using OMS.Domain.Models.Account;
using OMS.Domain.Models.PortalIntegration;
using OMS.Extension;
using OMS.Extension.AbstractClasses;
using OMS.Models.Shared.Account;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Logging;
using OMS.Prompt.Database;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Exceptions;
using OMS.Shared.Common.Helpers.Shared;
using OMS.Shared.Common.Interface;
using OMS.Utils.Helpers;
using OMS.ViewModels.Authentication.Login;
using OMS.ViewModels.Core.Base.Interfaces.Controls;
using OMS.ViewModels.Core.Converter;
using OMS.ViewModels.Core.Settings.FormBuilder.Items;
using OMS.ViewModels.Core.Settings.FormBuilder.Types.Item;
using OMS.ViewModels.Core.Settings.FormBuilder.Types.Item.Base;
using OMS.ViewModels.Core.Startup.Tab;
using OMS.ViewModels.Elements.Buttons.Item;
using OMS.ViewModels.Elements.Buttons.ItemList.CustomGridSettings;
using OMS.ViewModels.Invoice.Common.MisrodaElementsTest;
using OMS.ViewModels.Invoice.Misc;
using OMS.ViewModels.Invoice.Sales.Base;
using OMS.ViewModels.Item.Settings;
using OMS.ViewModels.ServicingProject.Item;
using OMS.ViewModels.Utils.Images;
using System.Drawing.Printing;
using OMS.Core.Shared.Dialog.Windows.Abstraction;
using OMS.Device.Barcode.BarcodeGun;
using OMS.Device.Barcode.Zebra.EventArgs;
using OMS.Prompt.Data.Remote;
using OMS.Server.ApiResponse.Shared.Account;
using OMS.Shared;
using OMS.Shared.Common.Helpers.Desktop;
using OMS.UnitOfMeasure.AbstractClasses.ViewModels;
using OMS.UnitOfMeasure.Dialogs;
using OMS.UnitOfMeasure.Events.Services;
using OMS.UnitOfMeasure.Items.Models.Item;
using OMS.UnitOfMeasure.Items.Receive.Dialogs.ViewModels;
using OMS.UnitOfMeasure.Items.Valdations.Exteptions;
using OMS.UnitOfMeasure.Transfer.Dialogs.ViewModels;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.ViewModels.Vinyl.Shared;
using OMS.ViewModels.Reports.CashRegister;
using OMS.ViewModels.Utils;
using OMS.ViewModels.Checkout.AccountingSettings;
using OMS.ViewModels.Core.Base.Dialogs.Order;
using OMS.ViewModels.Warehouses.Dialog;
using ZXing;
using ZXing.ClientSupport;
using ZXing.Windows.Compatibility;
using OMS.Core.Shared.Dialog.Windows;
using OMS.Device.Barcode.Zebra;
using OMS.Device.Scale.Helpers;
using OMS.Models.Shared.Bin;
using OMS.Models.Shared.Cache;
using OMS.Prompt.Data;
using OMS.Server.ApiResponse.Shared.Reporting;
using OMS.UnitOfMeasure.Items.Models.UOM;
using OMS.UnitOfMeasure.Items.Services;
using OMS.UnitOfMeasure.Transfer.Events.Services;
using OMS.Utils.Attributes.Misc;
using OMS.ViewModels.Contact.Facility;
using OMS.ViewModels.Core.Base.TreeRows;
using OMS.ViewModels.Core.List.Filter.Modal;
using OMS.ViewModels.Core.ViewModels.Vinyl.ShipmentsPanel.FacilityOrderFulfillment;
using OMS.ViewModels.Core.XtraGrid.ColumnSummary;
using OMS.ViewModels.Invoice.Warehouse.Dialogs.Queue;
using OMS.ViewModels.Item.Common.Base.Translator;
using OMS.ViewModels.Item.Common.Dialogs;
using OMS.ViewModels.Item.Common.Dialogs.InventorySettings;
using OMS.ViewModels.Item.Common.ImportClient;
using OMS.ViewModels.Item.Common.ImportClient.Generic;
using OMS.ViewModels.Item.Common.Predicates.Models;
using OMS.ViewModels.Item.Common.TreeRows.Base;
using OMS.ViewModels.Item.DetailedPanel.Components.SelectionPanel;
using OMS.ViewModels.Item.DetailedPanel.DropShip;
using OMS.ViewModels.Item.DetailedPanel.ECommerce.Channels;
using OMS.ViewModels.Item.DetailedPanel.Misc.ScanExpiration;
using OMS.ViewModels.Item.DetailedPanel.Programs.Characteristics;
using OMS.UnitOfMeasure;
using OMS.UnitOfMeasure.AbstractClasses.ViewModels.DetailedPanel;
using OMS.UnitOfMeasure.AbstractClasses.ViewModels.List;
using OMS.UnitOfMeasure.Models.Item;
using OMS.UnitOfMeasure.Models.Item.UOM;
using OMS.Model;
using OMS.Models.Purchase.Vendor.Base;
using OMS.Models.Shared.Common;
using OMS.ViewModels.Core.Dialogs.EditerPreview.Type;
using OMS.ViewModels.Core.Misc;
using OMS.ViewModels.Core.ViewModels.Tab;
using OMS.ViewModels.Core.ViewModels.Vinyl;
using OMS.ViewModels.Core.XtraGrid.Base;
using OMS.ViewModels.Filter;
using OMS.ViewModels.Orders;
using OMS.ViewModels.Purchase.Vendor.List.Filter;
using OMS.ViewModels.Shell;
using OMS.ViewModels.Shell.Base.KeyboardEvents.Search;
using OMS.ViewModels.Vendor.Invoice;
using static OMS.Core.Shared.Dialog.IDialogService;
using static OMS.Core.Shared.Dialog.IDialogService.PlacementOptions;
using OMS.Device.Barcode.Zebra.Enums;
using OMS.Device.Barcode.Zebra.Helpers;
using OMS.Device.Scale.EventArgs;
using OMS.Device.Scale.Models;
using OMS.Shared.Common.Enums.Logging;
using OMS.Shared.Common.Helpers.Shared.ViewModels.Keyboard;
using OMS.UnitOfMeasure.Items.Services.Cache;
using OMS.UnitOfMeasure.Items.Valdations;
using OMS.ViewModels.Core.Shared.Keyboard;
using OMS.Domain.Models.Order.Misrods;
using OMS.ViewModels.Authentication.Keyboard;
using OMS.ViewModels.Core.Extensions.Misc;
using OMS.ViewModels.Elements.Buttons;
#if !MAC
using OMS.ViewModels.Mobile.Scanners.Zebra;
#endif
using OMS.ViewModels.Core.Base.Interfaces.Actions;
using OMS.ViewModels.Core.Converter.Item;
using OMS.ViewModels.Core.Converter.Item.Misc;
using OMS.ViewModels.Core.Exceptions;
using OMS.ViewModels.Core.Interfaces.Dialogs.EditerPreview.Type;
using OMS.ViewModels.Core.List.Intefaces.Commands;
using OMS.ViewModels.Core.List.Intefaces.Services;
using OMS.ViewModels.Core.Music.Actions;
using OMS.ViewModels.Core.Settings.FormBuilder.Extentions;
using OMS.ViewModels.Core.Settings.Validations;
using OMS.ViewModels.Core.Validators;
using OMS.ViewModels.Elements.Buttons.ItemList.CustomGridSettings.Types;
using OMS.ViewModels.Elements.Buttons.ItemList.CustomGridSettings.Extentions;
using OMS.ViewModels.Item.Common.Predicates.Base;
using OMS.ViewModels.Item.VariantValues;
using OMS.ViewModels.Core.Threading;
using OMS.ViewModels.Base.BaseFileViewModel.Help;
using OMS.ViewModels.Core.Startup;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Misc.Enums;
using OMS.Models.Shared.Reports;
using OMS.ViewModels.ActivitiesTimeline.Task.InvoiceShipment.Base;
using OMS.ViewModels.Base.BaseFileViewModel;
using OMS.ViewModels.Bin.List.Dialog;
using OMS.ViewModels.Core.Base.Windows;
using OMS.ViewModels.Core.ViewModels.Contracts;
using OMS.ViewModels.Core.ViewModels.Vinyl.ShipmentsOrderInfo;
using OMS.ViewModels.Item.Common.Features;
using OMS.ViewModels.Item.Common.ImportClient.Base;
using OMS.ViewModels.Item.Common.ItemImportClient;
using OMS.ViewModels.Item.DetailedPanel.Common.Interfaces;
using OMS.ViewModels.Item.DetailedPanel.Components.SelectionPanel.Managers;
using OMS.ViewModels.Item.DetailedPanel.ECommerce.ComponentListItem;
using OMS.ViewModels.Item.DetailedPanel.ECommerce.DropdownItem;
using OMS.ViewModels.Item.DetailedPanel.ECommerce.ProductItem;
using OMS.ViewModels.Item.ReportDetailsSales.Dialogs;
using OMS.ViewModels.Sales.Common;
using OMS.ViewModels.WarehouseShipment.Menu;
using OMS.ViewModels.WarehouseShipment.MenuDialog;
using OMS.Core.Shared.Dialog.Windows.Dormatory;
using OMS.Models.Shared.Quote;
using OMS.Prompt.Models;
using OMS.ViewModels.Authentication.Login.Multifile;
using OMS.ViewModels.Core.ColumnPicker.Base;
using OMS.ViewModels.Core.Dialogs.CrudDialog.DateTime;
using OMS.ViewModels.Core.View;
using OMS.ViewModels.Core.XtraGrid.ColumnSummary.Grid.Common;
using OMS.ViewModels.Invoice.Misc.Info.Contact;
using OMS.ViewModels.Item.DetailedPanel.Statements;
using OMS.ViewModels.Item.List.AgGrid;
using OMS.ViewModels.Item.List.AgGrid.Services;
using OMS.ViewModels.Item.List.AgGrid.Services.MenuActions;
using OMS.ViewModels.Item.List.AgGrid.Views;
using OMS.ViewModels.ItemList.AgGrid;
using OMS.ViewModels.ServicingProject.Common.Base;
using OMS.ViewModels.Shell.Base;
using OMS.ViewModels.Shell.Base.KeyboardEvents.Misc;
using OMS.ViewModels.Shell.Base.KeyboardEvents.Navigation;
using OMS.ViewModels.Shell.Base.KeyboardEvents.SystemCommands;
using OMS.ViewModels.Utils.Progress;
using OMS.ViewModels.Utils.StartupJob;
using OMS.ViewModels.Base.BaseFileViewModel.Extentions;
using OMS.ViewModels.Core.ColumnSelector.Model;
using OMS.ViewModels.Core.Zeba;
using OMS.ViewModels.Core.Characteristics.DragAndDrop;
using OMS.ViewModels.Core.Characteristics.Grid.Common;
using OMS.ViewModels.Core.Misc.KeyboardKeys;
using OMS.ViewModels.Core.Description.Enums;
using OMS.ViewModels.Action.Port;
using OMS.ViewModels.Authentication;
using OMS.ViewModels.Core.Base.Dialogs;
using OMS.ViewModels.Core.Base.Interfaces.Validations;
using OMS.ViewModels.Core.BaseViewModel;
using OMS.ViewModels.Core.Dialogs.Confirm;
using OMS.ViewModels.Core.Grid.XtraGrid.Model;
using OMS.ViewModels.Core.List.Settings.MultiColumnFilter;
using OMS.ViewModels.Core.ViewModels.View.Base;
using OMS.ViewModels.Core.Zeba.Checkout;
using OMS.ViewModels.Dialogs;
using OMS.ViewModels.Item.Common.Dialogs.InventoryRemove;
using OMS.ViewModels.Item.Common.Features.CustomGridSettings;
using OMS.ViewModels.Item.Common.Features.CustomGridSettings.Actions;
using OMS.ViewModels.Item.Common.Interface;
using OMS.ViewModels.Item.Common.List;
using OMS.ViewModels.Item.Common.List.BaseList;
using OMS.ViewModels.Item.Common.Models.Dropdowns.Sales;
using OMS.ViewModels.Item.DetailedPanel.Sales.Tree;
using OMS.ViewModels.Item.DetailedPanel.Settings.Printing;
using OMS.ViewModels.Item.DetailedPanel.Statuses.Model;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.Columns;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.Columns.Base;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.Columns.Custom;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.Columns.Keys;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.Iterator;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.Tree;
using OMS.ViewModels.Item.DetailedPanel.VariantItem.Tree.Matrix.AttributeSetting;
using OMS.ViewModels.Item.List.Services;
using OMS.ViewModels.Item.List.Services.Parameters.CategoriesAndBrands;
using OMS.ViewModels.Item.List.Services.Parameters.Trees;
using OMS.ViewModels.Item.List.Services.Parameters.Trees.Base;
using OMS.ViewModels.ServicingProject.ListDialog;
using OMS.ViewModels.Shell.Base.Startup;
#if WINDOWS
using OMS.ViewModels.WarehouseShipment.Excel;
#endif
using OMS.ViewModels.WarehouseShipment.Pallets;
using OMS.ViewModels.WarehouseShipment.Pallets.Dialog;
using OMS.ViewModels.WarehouseShipment.Warehouse;
using OMS.Core.Shared.UI;
using OMS.Core.Shared.Helpers;
using OMS.Device.Desktop.Barcode.BarcodeGun.Extensions;
using OMS.Shared.Common.Helpers.Barcodes;
using OMS.ViewModels.Core.Base.ToDoInterfaces;
using OMS.ViewModels.Core.Flyouts.Order;
using OMS.ViewModels.Core.Images;
using OMS.ViewModels.Core.Misc.Toast;
using OMS.ViewModels.Core.Shared.Filter;
using OMS.ViewModels.Core.Shared.Filter.Base;
using OMS.ViewModels.Dialogs.Messages;
using OMS.ViewModels.Item.Common.Table.Selectors;
using OMS.ViewModels.Item.DetailedPanel.DropVariants.Actions;
using OMS.ViewModels.Item.DetailedPanel.ECommerce.Channels.Managers;
using OMS.ViewModels.Item.DetailedPanel.ECommerce.Credentials;
using OMS.ViewModels.Item.DetailedPanel.ECommerce.DropdownItem.RadioButton;
using OMS.ViewModels.Item.DetailedPanel.Misc.Matrix;
using OMS.ViewModels.Item.DetailedPanel.Superseded.Column;
using OMS.ViewModels.Item.List.AgGrid.Models;
using OMS.ViewModels.Item.List.AgGrid.Services.MenuActions.Base;
using OMS.ViewModels.Item.List.BarcodeManager.Menu;
using OMS.ViewModels.Item.List.Services.Parameters;
using OMS.ViewModels.Shell.Base.StartupShortcut;
using OMS.ViewModels.ECommerce;
using OMS.ViewModels.ECommerce.DetailedPanel.Channels;
using OMS.XpfSetters.Actions.Control;
using OMS.XpfSetters.Helpers;

namespace OMS.ViewModels.Item.List
{
    public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent
    {
        protected override async Task<bool> InitColumnPicker()
        {
            var companySettings = await _companySettingsProvider.Get();
            UseSKUForItems = companySettings.UseSKUForItems;
            SupportNegativeInventory = companySettings.SupportNegativeInventory;
            
            var columns = new List<ColumnSelectorItemViewModel>();
            
            var qbStatuses = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            qbStatuses.Map("QB Status", true, null, null);
            columns.Add(qbStatuses);
            
            var sku = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            sku.Map("SKU", true, ShowSkuField, 
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SKU?.DisplayName);
            columns.Add(sku);

            var name = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            name.Map("Name", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Name?.DisplayOnUi == true,
               () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Name?.DisplayName);
            columns.Add(name);
            
            var description = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            description.Map("Description", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Description?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Description?.DisplayName);
            columns.Add(description);
            
            var mpNumber = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            mpNumber.Map("MP#", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MPNumber?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MPNumber?.DisplayName);
            columns.Add(mpNumber);

            var dynamicDictionary = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            dynamicDictionary.Map("Dynamic Dictionary", ShowDynamicDictionary, null, () => DynamicDictionaryName);
            columns.Add(dynamicDictionary);
            
            var itemClass = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemClass.Map("Item Class", true, ShowItemClassColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.ItemClass?.DisplayName);
            columns.Add(itemClass);
            
            var department = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            department.Map("Department", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Department?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Department?.DisplayName);
            columns.Add(department);
            
            var category = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            category.Map("Category", true, ShowCategoryColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Category?.DisplayName);
            columns.Add(category);
            
            var brand = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            brand.Map("Brand", true, ShowBrandColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Brand?.DisplayName);
            columns.Add(brand);
            
            var size = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            size.Map("Size", true, () => ShowSize,
                () => SizeName);
            columns.Add(size);
            
            var color = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            color.Map("Color", true, () => ShowColor,
                () => ColorName);
            columns.Add(color);
            
            var safetyStock = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            safetyStock.Map("Safety Stock", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SafetyStock?.DisplayOnUi ?? false) && ShowStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SafetyStock?.DisplayName);
            columns.Add(safetyStock);

            var dropship = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            dropship.Map("Dropship", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Dropship?.DisplayOnUi ?? false) && ShowReceivedColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Dropship?.DisplayName);
            columns.Add(dropship);

            var received = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            received.Map("Received", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Received?.DisplayOnUi ?? false) && ShowReceivedColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Received?.DisplayName);
            columns.Add(received);

            var soldQty = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            soldQty.Map("Sold Qty", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SoldQty?.DisplayOnUi ?? false) && ShowSoldQtyColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SoldQty?.DisplayName);
            columns.Add(soldQty);

            var inStock = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            inStock.Map("In Stock", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InStock?.DisplayOnUi ?? false) && ShowStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InStock?.DisplayName);
            columns.Add(inStock);

            var negativeStock = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            negativeStock.Map("Negative Stock", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.NegativeStock?.DisplayOnUi ?? false) &&
                      ShowNegativeStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.NegativeStock?.DisplayName);
            columns.Add(negativeStock);

            var allocated = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            allocated.Map("Allocated", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Allocated?.DisplayOnUi ?? false) && ShowStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Allocated?.DisplayName);
            columns.Add(allocated);

            var available = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            available.Map("Available", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Available?.DisplayOnUi ?? false) && ShowStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Available?.DisplayName);
            columns.Add(available);
            
            var notReserved = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            notReserved.Map("Not Reserved", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.NotReserved?.DisplayOnUi ?? false) && ExtendedView,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.NotReserved?.DisplayName);
            columns.Add(notReserved);
            
            var soDraftQty = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            soDraftQty.Map("SO Draft Qty", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SoDraftQty?.DisplayOnUi ?? false) && ExtendedView && 
                      ShowSoDraftQtyColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SoDraftQty?.DisplayName);
            columns.Add(soDraftQty);
            
            var productionPlaceItem1 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            productionPlaceItem1.Map("In production", true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InProduction?.DisplayOnUi == true && SelectedType == ItemType.Production,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InProduction?.DisplayName);
            columns.Add(productionPlaceItem1);

            var productionPlaceItem2 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            productionPlaceItem2.Map("Pending production", true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PendingProduction?.DisplayOnUi == true && SelectedType == ItemType.Production,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PendingProduction?.DisplayName);
            columns.Add(productionPlaceItem2);

            var productionPlaceItem3 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            productionPlaceItem3.Map("Produced Qty", true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.ProducedQty?.DisplayOnUi == true && SelectedType == ItemType.Production,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.ProducedQty?.DisplayName);
            columns.Add(productionPlaceItem3);
            
            var dateCreated = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            dateCreated.Map("Date Created", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.DateCreated?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.DateCreated?.DisplayName);
            columns.Add(dateCreated);

            var incomingPO1 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            incomingPO1.Map("Incoming PO", true, ShowIncomingPoColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.IncomingPO?.DisplayName);
            columns.Add(incomingPO1);

            var incomingPO2 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            incomingPO2.Map("Available from Incoming PO", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvailableFromIncomingPO?.DisplayOnUi ?? false) && ExtendedView,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvailableFromIncomingPO?.DisplayName);
            columns.Add(incomingPO2);

            var slt = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            slt.Map("SLT", true, ShowSltQtyColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SLT?.DisplayName);
            columns.Add(slt);
            
            var sltAvailable = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            sltAvailable.Map("Available from SLT", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvailableFromSlt?.DisplayOnUi ?? false) && ExtendedView,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvailableFromSlt?.DisplayName);
            columns.Add(sltAvailable);

            var inTransit = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            inTransit.Map("In Transit", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InTransit?.DisplayOnUi ?? false) && ShowInTransitQtyColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InTransit?.DisplayName);
            columns.Add(inTransit);

            var priceA = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            priceA.Map("Price Level A", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PriceLevelA?.DisplayOnUi ?? false) && ShowPriceColumns(),
                () => DependencyLocator.PriceLevels.NameA);
            columns.Add(priceA);
            
            var priceB = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            priceB.Map("Price Level B", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PriceLevelB?.DisplayOnUi ?? false) && ShowPriceColumns(),
                () => DependencyLocator.PriceLevels.NameB);
            columns.Add(priceB);
            
            var priceC = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            priceC.Map("Price Level C", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PriceLevelC?.DisplayOnUi ?? false) && ShowPriceColumns(),
                () => DependencyLocator.PriceLevels.NameC);
            columns.Add(priceC);
            
            var piecesPerUnit = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            piecesPerUnit.Map("Pieces per Unit", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesPerUnit.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesPerUnit?.DisplayName);
            columns.Add(piecesPerUnit);
            
            var piecesPerDisplay = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            piecesPerDisplay.Map("Units per Case", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayName);
            columns.Add(piecesPerDisplay);

            var cartonWeight = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            cartonWeight.Map("Carton Weight", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CartonWeight.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CartonWeight?.DisplayName);
            columns.Add(cartonWeight);

            var casePerPallet = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            casePerPallet.Map("Case Per Pallet", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayName);
            columns.Add(casePerPallet);
            
             var sqFtPerCase = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
             sqFtPerCase.Map("Sq Ft per Case", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerCase.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerCase?.DisplayName);
            columns.Add(sqFtPerCase);
            
             var sqFtPerPalettItem = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
             sqFtPerPalettItem.Map("Sq Ft per Pallet", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerPallet?.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerPallet?.DisplayName);
            columns.Add(sqFtPerPalettItem);
            
            var weightPerPallet = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            weightPerPallet.Map("Weight Per Pallet", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.WeightPerPallet?.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x=>x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.WeightPerPallet?.DisplayName);
            columns.Add(weightPerPallet);
            
            var avgPrice = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            avgPrice.Map("Avg Price", true,ShowAvgPriceColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvgPrice?.DisplayName);
            columns.Add(avgPrice);
            
            var lastCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            lastCost.Map("Last Cost", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LastCost?.DisplayOnUi ?? false) && ShowInventoryValueColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LastCost?.DisplayName);
            columns.Add(lastCost);
            
            var lastLandedCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            lastLandedCost.Map("Last Landed Cost", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LastLandedCost?.DisplayOnUi ?? false) && ShowInventoryValueColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LastLandedCost?.DisplayName);
            columns.Add(lastLandedCost);
            
            var total = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            total.Map("Total", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Total?.DisplayOnUi ?? false) && ShowInventoryValueColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Total?.DisplayName);
            columns.Add(total);
            
            var avgCOGS = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            avgCOGS.Map("Avg COGS", true, ShowAvgCostColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvgCOGS?.DisplayName);
            columns.Add(avgCOGS);
            
            var landedCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            landedCost.Map("Landed Cost", true, ShowLandedCostColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LandedCost?.DisplayName);
            columns.Add(landedCost);
            
            var totalCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalCost.Map("Total Cost", true, ShowTotalCostColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.TotalCost?.DisplayName);
            columns.Add(totalCost);
            
            var msrpAmount = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            msrpAmount.Map("MSRP", true,
                () => SelectedType != ItemType.Labor
                    ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MSRP?.DisplayOnUi ?? true
                    : false,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MSRP?.DisplayName);
            columns.Add(msrpAmount);
            
            var msrpPercent = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            msrpPercent.Map("MSRP Disc %", true,
                () => SelectedType != ItemType.Labor
                    ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MSRP?.DisplayOnUi ?? true
                    : false,
                () => "MSRP Disc %");
            columns.Add(msrpPercent);
            
            var percent = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            percent.Map("Percent", true, ShowPercentColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Percent?.DisplayName);
            columns.Add(percent);
            
            var invValue = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            invValue.Map("Inv. Value", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InvValue?.DisplayOnUi ?? false) && ShowInventoryValueColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InvValue?.DisplayName);
            columns.Add(invValue);
            
            var orderable = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            orderable.Map("Orderable", true, ShowOrderableColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Orderable?.DisplayName);
            columns.Add(orderable);
            
            var channel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            channel.Map("Channel", true, ShowChannelColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Channel?.DisplayName);
            columns.Add(channel);

            if (CustomOrderData != null)
            {
                if ((CustomOrderData.ItemsCustomFields != null && CustomOrderData.ItemsCustomFields.Count != 0) ||
                    (CustomOrderData.ItemsCustomDictionaries != null &&
                     CustomOrderData.ItemsCustomDictionaries.Count != 0))
                {
                    var startIndex = CustomOrderData.StartColumnName;
                    int? index = null;
                    if (!string.IsNullOrWhiteSpace(startIndex) && !string.IsNullOrWhiteSpace(startIndex) &&
                        columns.Any(x => x.DisplayName == startIndex))
                    {
                        var indexFoundIndex = columns.FindIndex(x => x.DisplayName == startIndex);
                        index = indexFoundIndex + 1;
                    }

                    var cf = CustomOrderData.ItemsCustomFields?.ToList() ?? new List<NameIndexDto>();
                    var cd = CustomOrderData.ItemsCustomDictionaries?.ToList() ?? new List<NameIndexDto>();

                    var newColumnsAdd = new List<ColumnSelectorItemViewModel>();
                    foreach (var item in cf)
                    {
                        var itemName = item.Name;

                        var newCf = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                        newCf.Map($"{item.Id}-CustomField", true,
                            null, () => itemName);
                        newColumnsAdd.Add(newCf);
                    }

                    foreach (var item in cd)
                    {
                        var itemName = item.Name;

                        var newCf = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                        newCf.Map($"{item.Id}-CustomDictionary", true,
                            null, () => itemName);
                        newColumnsAdd.Add(newCf);
                    }

                    if (index != null)
                    {
                        columns.InsertRange(index.Value, newColumnsAdd);
                    }
                    else
                    {
                        columns.AddRange(newColumnsAdd);
                    }
                }
            }
            
            return await ColumnSelector.Init(columns, "Items", true);
        }
    }
}

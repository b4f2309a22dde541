using DevExpress.Mvvm;
using OMS.Domain.Models.Common;
using OMS.Domain.Models.Common.LineChart;
using OMS.Domain.Models.Company.CompanyProfiles;
using OMS.Domain.Models.Item.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.PurchaseOrder;
using OMS.Domain.Models.QuickEdit;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Schedule.Common.ViewModels;
using OMS.Domain.Models.Vendor.VendorList;
using OMS.Modules.ItemReceipt.Edit.Dialog;
using OMS.Modules.Vendor.VendorList;
using OMS.Resources.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.BinQuickAccess;
using OMS.ViewModels.Core.CompanySettings.V2;
using OMS.ViewModels.Core.Interfaces;
using OMS.ViewModels.Core.ItemModification.IssuesManagement.ItemModification;
using OMS.ViewModels.Core.ItemReceipt;
using OMS.ViewModels.Core.ItemReceipt.Edit;
using OMS.ViewModels.Core.ItemReceipt.Edit.Settings;
using OMS.ViewModels.Core.Metadata;
using OMS.ViewModels.Core.QuickAccess.BinQuickAccess;
using OMS.ViewModels.Core.QuickEdit;
using OMS.ViewModels.Core.Schedule.LineChart;
using OMS.ViewModels.Core.Schedule.MarkerDetailedPanel;
using OMS.ViewModels.Core.Schedule.MarkerDetailedPanel.InboundDetails;
using OMS.ViewModels.Core.Shipping.Edit;
using OMS.ViewModels.Core.ShoppingCarts.Edit.CommandModels;
using OMS.ViewModels.Core.ShoppingCarts.Edit.DeliveryInfoViewModel;
using OMS.ViewModels.Core.ShoppingCarts.Edit.TransactionPanel;
using OMS.ViewModels.Core.Vendor.Edit.CommandModels;
using OMS.ViewModels.Core.Vendor.Edit.TransactionPanel;
using OMS.ViewModels.Core.Vendor.List;
using OMS.Core.Base.FormElements.SchedulingObjectElements.Activity;
using OMS.Domain.Models.Schedule.ScheduleInfo;
using OMS.Domain.Models.Schedule.Scheduling.Activity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Base;
using OMS.Domain.Models.CashRegister;
using OMS.Domain.Models.CompanySetting;
using OMS.Domain.Models.Conditions.Options;
using OMS.Domain.Models.ConditionsPrint;
using OMS.Domain.Models.Customer.CustomerList;
using OMS.Domain.Models.CustomerStockMovement;
using OMS.Domain.Models.Document;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Domain.Models.Filters.Base;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Item.ItemLocations.V2;
using OMS.Domain.Models.ItemModification.HandlingExceptions;
using OMS.Domain.Models.ItemModification.ItemModificationType;
using OMS.Domain.Models.ItemModification.Trace;
using OMS.Domain.Models.ItemPricing;
using OMS.Domain.Models.ItemReceipt.ItemReceiptPackingItemWetStamp;
using OMS.Domain.Models.Module;
using OMS.Domain.Models.Notification;
using OMS.Domain.Models.Notification.V2;
using OMS.Domain.Models.Order.Common;
using OMS.Domain.Models.Order.OrderItem;
using OMS.Domain.Models.Pallet;
using OMS.Domain.Models.POS;
using OMS.Domain.Models.QuickAccess.EditQuickAccess.V2.Common.Enums;
using OMS.Domain.Models.QuickAccess.EditQuickAccess.V2.ItemReceipt;
using OMS.Domain.Models.QuickEdit.Rules;
using OMS.Domain.Models.RelatedDocuments;
using OMS.Domain.Models.SelectExisting;
using OMS.Domain.Models.Shared;
using OMS.Domain.Models.Shared.Counters;
using OMS.Domain.Models.Shared.Options;
using OMS.Domain.Models.Shared.UserDefinedField;
using OMS.Domain.Models.TaxTariffRate;
using OMS.Domain.UnitOfMeasure;
using OMS.Domain.UnitOfMeasure.V2;
using OMS.Domain.User.V2;
using OMS.ECommerce.Models;
using OMS.ECommerce.Models.DTOs.Enums;
using OMS.Models.Company.Notes;
using OMS.Models.Emails.Enums;
using OMS.Models.ItemModification.HandlingIssuesAction;
using OMS.Models.ItemReceipt;
using OMS.Models.Schedule.MarkerDetailedPanel.InboundDetails;
using OMS.Models.Server.ApiResponse.TaxCertificate;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.ItemModification.HandlingExceptions.Trace;
using OMS.Models.Shared.ItemModification.ItemModificationType;
using OMS.Models.Shared.ItemPricing;
using OMS.Models.Shared.ItemReceipt.ItemReceiptPackingItemWetStamp;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.Order.Common;
using OMS.Models.Shared.Order.OrderItem;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Schedule;
using OMS.Models.Shared.Schedule.ScheduleInfo;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Shipping;
using OMS.Models.ShippingRule;
using OMS.Models.Vendor;
using OMS.Models.Vendor.Settings;
using OMS.Resources;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order.OrderItem;
using OMS.ViewModels.Core.Common.AmountsPanel;
using OMS.ViewModels.Core.Common.ChargeAmountsPanel;
using OMS.ViewModels.Core.Common.StatusPanel;
using OMS.ViewModels.Core.Common.StatusPanel.Mandatory;
using OMS.ViewModels.Core.CompanySettings;
using OMS.ViewModels.Core.Customer.Edit.Settings;
using OMS.ViewModels.Core.CustomerStockMovement.List;
using OMS.ViewModels.Core.GeneralSettings;
using OMS.ViewModels.Core.ItemModification.HandlingExceptionsAction;
using OMS.ViewModels.Core.ItemModification.HandlingExceptionsAction.HandlingExceptionsActionRule;
using OMS.ViewModels.Core.ItemModification.IssuesManagement.HandlingIssuesAction;
using OMS.ViewModels.Core.ItemModification.IssuesManagement.HandlingIssuesActionRule;
using OMS.ViewModels.Core.ItemModification.ItemAlert.Dialog;
using OMS.ViewModels.Core.ItemModification.ItemAlert.Edit;
using OMS.ViewModels.Core.ItemModification.ItemAlert.Marker;
using OMS.ViewModels.Core.Loader;
using OMS.ViewModels.Core.LotNumber;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Notification;
using OMS.ViewModels.Core.Notification.V2;
using OMS.ViewModels.Core.Order.OrderAddress;
using OMS.ViewModels.Core.Order.OrderItem;
using OMS.ViewModels.Core.POS;
using OMS.ViewModels.Core.POS.NotWorkedOrders;
using OMS.ViewModels.Core.Quote.Edit.CommandModels;
using OMS.ViewModels.Core.Reports.Arguments;
using OMS.ViewModels.Core.Reports.Wrappers;
using OMS.ViewModels.Core.SelectExisting;
using OMS.ViewModels.Core.Shipping.Common;
using OMS.ViewModels.Core.Shipping.Edit.Settings;
using OMS.ViewModels.Core.Tutorial;
using OMS.ViewModels.Core.Tutorial.Steps;
using OMS.Managers.Dialog;
using OMS.Managers.Helpers;
using OMS.Server.ApiResponse.Models.Worker;
using OMS.Remote.Services.Common.ChargeAmounts;
using OMS.Remote.Services.Common.DateTimeAnalysis;
using OMS.Remote.Services.Common.Receipt.Dialog;
using OMS.Remote.Services.Item.ItemRequirements;
using OMS.Remote.Services.Item.ItemReviews;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.ItemModification.HandlingIssuesActionRules;
using OMS.Remote.Services.ItemModification.HandlingIssuesActions;
using OMS.Remote.Services.ItemModification.ItemModificationTypes;
using OMS.Remote.Services.ItemModification.TraceFilters;
using OMS.Remote.Services.Measurement;
using OMS.Remote.Services.Pallet.Settings;
using OMS.Remote.Services.POS;
using OMS.Remote.Services.Reports.Receipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ECommerce;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.ViewModels.ItemReceipt.Edit.Commands;
using OMS.ViewModels.Core.ItemReceipt.Edit.Commands;
using OMS.ViewModels.Core.ItemReceipt.Receipt.Dialog;
using OMS.Models.Schedule.MarkerDetailedPanel;
using OMS.Models.Schedule.Models.Common.StatusIndicator;
using OMS.Core.Base.ComboBoxSource;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.POS.Register;
using OMS.Domain.Models.ItemModification.HandlingIssuesActionRule;
using OMS.Domain.Models.ItemModification.ItemAlert;
using OMS.Domain.Models.Schedule.ScheduleInfo.FilterTab;
using OMS.Models.ItemModification.HandlingIssuesAction;
using OMS.Models.ItemModification.ItemAlert;
using OMS.Models.Shared.Document;
using OMS.Remote.Services.Common.ActivityPlanner;
using OMS.Remote.Services.Customer.Receipts.Dialog;
using OMS.Remote.Services.ItemModification.HandlingActionLogger;
using OMS.Remote.Services.ItemModification.HandlingIssuesActionLogger;
using OMS.Domain.Models.Schedule.ScheduleInfo.filters;
using OMS.ViewModels.Core.Document;
using OMS.ViewModels.Core.ItemModification.IssuesManagement.HandlingIssueLogs;
using OMS.ViewModels.Core.Schedule.MarkerDetailedPanel.ItemReceiptDetails.TimedTransparentStubs;
using OMS.Domain.Models.Order.Common.DiscountRule;
using OMS.Domain.Models.Shipping.Edit;
using OMS.Models.Shared.BusinessRule;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DiscountRule;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.ItemModification.ItemModificationType.Base;
using OMS.Models.Shared.Options;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Shipment;
using OMS.Models.Shared.Summary;
using OMS.Models.Shared.Tax;
using OMS.Remote.Commands.Shared.Vendor;
using OMS.Remote.Services.Company.CompanySettings;
using OMS.Remote.Services.Customer.CustomerList;
using OMS.Shared.Common.Models.Filtering;
using OMS.View;
using OMS.View.Core;
using OMS.ViewModels.Core.Authentication;
using OMS.ViewModels.Core.BinQuickAccess.AddItem;
using OMS.ViewModels.Core.ItemModification.HandlingExceptionsActionLog;
using OMS.Models.Shared.Tutorial;
using static OMS.Reports.ReportConstants;
using OMS.Client.Data.DTOs.Employee;
using OMS.Domain.Models.ItemModification.ScanLogHistory;
using OMS.Models.Shared.ItemModification.ScanLogHistory;
using OMS.Remote.Services.ItemModification.ScanLogHistory;
using OMS.Domain.Models.DynamicEmail;
using OMS.ViewModels.Core.Flyers;
using OMS.Models.Shared.CompanyInfo;
using OMS.Models.Emails.Base;
using OMS.ViewModels.Core.Models.Reports;
using OMS.ViewModels.Core.Notification.Email;
using OMS.Models.Shared.ItemReceipt.ItemReceiptEDIInvoicing;
using OMS.View.Core.UI;
using ItemReceiptEntity = OMS.Models.Shared.ItemReceipt.ItemReceiptEntity;
using ItemReceiptWithData = OMS.Models.Shared.ItemReceipt.ItemReceiptWithData;
using OMS.Models.CustomerReturn.Enums;
using OMS.Domain.Models.Item.ItemMarks;
using OMS.Domain.Models.Settings;
using OMS.Domain.Models.TaxAdjustmentReason;
using OMS.ViewModels.Core.Item.ItemList.FilterAppearance.V2;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.ScanLogHistory.Filters;
using OMS.Models.Shared.Item.Item.Filtering;
using OMS.ViewModels.Core.Common.SpecialInstruction;
using OMS.Domain.Models.BinQuickAccess;
using OMS.Domain.Models.Pricing.Settings.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.BinQuickAccess.Settings;
using OMS.Domain.Models.ItemModification.Tab;
using OMS.Measurements.MeasurementsTypes;
using ScheduleNoteEntityModel = OMS.Domain.Models.Schedule.ScheduleInfo.ScheduleNoteEntity;
using OMS.ViewModels.Core.QuickEdit.MarkAsClosed;
using OMS.ViewModels.Core.Client.Modules.QueryProcessor.ComponentRebuilder;
using OMS.Models.Shared.ItemReceipt.PalletScanStatistic;
using OMS.ViewModels.Core.Models.LineChart.QueryCollection;
using OMS.Remote.Commands.Settings;
using OMS.Remote.Commands.Shared.ECommerce.Events;
using OMS.Remote.Services.Settings.V2.Container;
using OMS.Domain.Models.Schedule;
using OMS.Models.Shared.ItemReceipt.ReceiptItemCheckRule.Dialog;
using OMS.Domain.CMS.Models;
using OMS.Domain.Models.ECommerce.Banner;
using OMS.Domain.Models.ECommerce.Menu;
using OMS.Domain.Models.ECommerce.Pages;
using OMS.Domain.Models.ECommerce.SEOPageForm;
using OMS.Domain.Models.Item.Item.Settings.InventoryConfig.Events;
using OMS.Models.CMS.FormDto.Banner;
using OMS.Models.CMS.FormDto.Menu;
using OMS.Models.CMS.FormDto.Pages;
using OMS.Models.CMS.FormDto.SEOPageForm;
using OMS.Remote.Commands.Shared.ECommerce.V2.Modules.Items.Details;
using OMS.Client.Data.DTOs.Witness.Persistence;
using OMS.Client.Data.DTOs.Common.Context;
using OMS.Common.DataManager;
using OMS.Common.DataManager.Triggers;
using OMS.Core.Base.Enums;
using OMS.Core.Base.Factories.StringFormatter;
using OMS.Core.Logging;
using OMS.Core.Options;
using OMS.Core.Providers.ItemDataInterface;
using OMS.Core.ViewCreation.Base;
using OMS.CountingScheduler;
using OMS.Documents;
using OMS.Domain.Models.CashRegister.Till;
using OMS.Domain.Models.Common.FilteringForm.ItemReceiptPalletListForm;
using OMS.Domain.Models.Customer.CustomerRiskScore;
using OMS.Domain.Models.Item.Item.Settings.ItemMarksConfig;
using OMS.Domain.Models.ItemAdjustment.ItemAdjustmentRemarksRule;
using OMS.Domain.Models.ItemModification.ItemsOnHold.Common.Enums;
using OMS.Domain.Models.ItemModification.ItemsOnHold.Criteria;
using OMS.Domain.Models.ItemReceipt.ReceiptItemCheckRule;
using OMS.Documents.ReportsData;
using OMS.Managers;
using OMS.Migration;
using OMS.Models.Shared.Base.Interfaces;
using OMS.Models.Shared.BinQuickAccess;
using OMS.Models.Shared.Cash;
using OMS.Models.Shared.CompanyInfo.V2;
using OMS.Models.Shared.DocumentKeyValuePair;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Enums.QuickAccess.EditQuickAccess.V2.Common.Enums;
using OMS.Models.Shared.Invoice.Invoice.Status;
using OMS.Models.Shared.Invoice.ItemCheck.Dialog;
using OMS.Models.Shared.ItemAdjustment.ItemAdjustmentRule;
using OMS.Models.Shared.ItemAdjustment.ItemAdjustmentType;
using OMS.Models.Shared.ItemModification.ItemsOnHold.Common.Enums;
using OMS.Models.Shared.ItemModification.ItemsOnHold.Criteria;
using OMS.Models.Shared.ItemModification.ItemsOnHold.ItemsOnHoldRule;
using OMS.Models.Shared.ItemModification.TaxExceptions;
using OMS.Models.Shared.ItemModification.TaxExceptionsAction;
using OMS.Models.Shared.ItemModification.TaxExceptionsActionRule;
using OMS.Models.Shared.Order;
using OMS.Models.Shared.Pallet.EditPallet.QuickEdit;
using OMS.Models.Shared.PaymentReceipt.PaymentReceiptItem;
using OMS.Models.Shared.Reports.DataSource;
using OMS.Models.Shared.Reports.DataSource.ItemReceiptPalletReceivingReport;
using OMS.Models.Shared.Reports.DataSource.ItemReceiptPutawayReport;
using OMS.Models.Shared.Schedule.Arguments;
using OMS.Models.Shared.ShippingOptions;
using OMS.Models.Shared.Status;
using OMS.Models.Shared.Status.OrderStatus;
using OMS.Models.Shared.Tax.Enums;
using OMS.Models.Shared.Taxes;
using OMS.Modules.CommonInputs;
using OMS.Modules.CommonInputs.Dialogs;
using OMS.Modules.CustomerReturn.Edit.Dialogs;
using OMS.Modules.Edit;
using OMS.Modules.ItemReceipt.Edit.Componets.Tabs.Receipt.TabFiles;
using OMS.Measurements.MeasurementsTypes.Area;
using OMS.ViewModels.Core.BinQuickAccess.dlg;
using OMS.ViewModels.Core.Flyers.InventoryTransaction;
using OMS.ViewModels.Core.Flyers.Invoices;
using OMS.Services.Shared.Clean.Data.Customer.Payment.Concept.Dlg;
using OMS.Shared.Common.Dto;
using OMS.ViewModels.Core.Document.History;
using OMS.Documents.ReportsData.Arguments;
using OMS.Domain;
using OMS.Domain.Models.Management.Risk.RiskLevelPopup;
using OMS.Models.Shared.Company.Settings;
using OMS.Measurements.MeasurementsTypes.Mass;
using OMS.Modules.ItemReceipt.Edit.Receipt.Scan.V2.Quality;
using OMS.Controls.SmartControls;
using OMS.Domain.Models.Quote;
using OMS.Domain.Models.Vendor;
using OMS.Modules.Controls;
using OMS.Remote.Commands.Shared.ECommerce.Members;
using OMS.Remote.Services.Item.InventoryTransactions;
using OMS.ViewModels.Core.BinQuickAccess.AdjustTransaction;
using OMS.Remote.Services.ItemModification.HandlingIssues;
using OMS.Domain.Models.Order.OrderReason;
using OMS.Models.Shared.Order.OrderReason;
using OMS.Domain.Models.Settings.Group;
using OMS.Domain.Models.Settings.NavigationTab;
using OMS.Domain.Models.Settings.UseEnabler;
using OMS.Domain.Models.UserDefinedField;
using OMS.Models.Shared.Settings.Group;
using OMS.Models.Shared.Settings.NavigationTab;
using OMS.Models.Shared.Settings.UseEnabler;
using OMS.Controls.EditControls;
using OMS.ViewModels.Core.ReturnReason;
using OMS.Domain.Models.AccountsReceivable;
using OMS.Domain.Models.Settings.Authentication;
using OMS.Domain.Models.Customer.CustomerViewer;
using OMS.ViewModels.Core.Apps.Group;
using OMS.ViewModels.Core.Settings.ModuleSetup.CalendarSetup;
using OMS.ViewModels.Core.SelectExisting.ExistingIssue;
using OMS.Domain.Models.CustomerReturn.ReceiveCustomerReturn;
using OMS.Models.Shared.AccountsReceivable;
using OMS.Models.Shared.Settings.Authentication;
using static OMS.Server.ApiResponse.Models.Common.Enums.CodeAppearanceEnum;
using InvoiceModel = OMS.Domain.Models.Invoice.Invoice.InvoiceModel;
using OMS.Domain.Models.AccountsReceivable.Cash;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Item.Item.ItemCategory;
using OMS.Domain.Models.Item.Item.ItemClass;
using OMS.Domain.Models.Item.Item.ItemColor;
using OMS.Domain.Models.Item.Item.ItemDepartment;
using OMS.Domain.Models.Item.Item.ItemGroup;
using OMS.Domain.Models.Item.Item.ItemModel;
using OMS.Domain.Models.Item.Item.ItemSize;
using OMS.Domain.Models.Item.Item.ItemSubdepartment;
using OMS.Domain.Models.Item.ItemStyle;
using OMS.Domain.Models.Item.ItemVendor;
using OMS.Domain.Models.Item.VendorXref;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Order.Common.RelatedOrder;
using OMS.Domain.Models.Pallet;
using OMS.Domain.Models.PlantCode;
using OMS.Domain.Models.Settings.AccountsReceivableModuleSetup;
using OMS.Domain.Models.Settings.BindingLanguage;
using OMS.Domain.Models.Settings.Customer;
using OMS.Domain.Models.Settings.DataActivation;
using OMS.Domain.Models.Settings.Favorite;
using OMS.Domain.Models.Settings.GeneralSettings;
using OMS.Domain.Models.Settings.Keyboard;
using OMS.Domain.Models.Settings.NumberRange;
using OMS.Domain.Models.Settings.Public;
using OMS.Domain.Models.Settings.Role;
using OMS.Domain.Models.Settings.System;
using OMS.Domain.Models.Settings.Tutorial;
using OMS.Domain.Models.Filtering;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Common.NavigationTab;
using OMS.Models.Shared.Company.Email;
using OMS.Models.Shared.Customer.CustomerCredit;
using OMS.Models.Shared.DeliveryMethod;
using OMS.Models.Shared.Enums.Invoice;
using OMS.Models.Shared.FileUpload;
using OMS.Models.Shared.Filtering;
using OMS.Models.Shared.Item.ItemHistory;
using OMS.Models.Shared.Options.Composition;
using OMS.Models.Shared.Order;
using OMS.Models.Shared.Packing.ItemReceiptPacking;
using OMS.Models.Shared.Pallet.Settings;
using OMS.Models.Shared.Pallet.Settings.Enums;
using OMS.Models.Shared.Pallet.Settings.SearchPalletOptions;
using OMS.Models.Shared.PickTicket.Edit;
using OMS.Models.Shared.PlantCode;
using OMS.Models.Shared.Pos;
using OMS.Models.Shared.Settings.Javascript;
using OMS.Models.Shared.Status.Payment;
using OMS.Models.Shared.TrackingLog;
using OMS.Models.Warehouse.Bin.QuickAccess;
using OMS.Remote;
using OMS.Remote.Commands.Shared.AccountsReceivable.CashReceipt;
using OMS.Remote.Commands.Shared.ECommerce.Company.CompanyInfo;
using OMS.Remote.Commands.Shared.Item.ReceiptItemCheckRule;
using OMS.Remote.Services.Common.ColumnTemplate;
using OMS.Remote.Services.Common.CompanyProfile;
using OMS.Remote.Services.Common.DataActivation;
using OMS.Remote.Services.Customer.CustomerViewer;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.ECommerce.Banner;
using OMS.Remote.Services.ECommerce.Category;
using OMS.Remote.Services.ECommerce.Company;
using OMS.Remote.Services.ECommerce.CompanyIntegration;
using OMS.Remote.Services.ECommerce.Customer;
using OMS.Remote.Services.ECommerce.Department;
using OMS.Remote.Services.ECommerce.Item;
using OMS.Remote.Services.ECommerce.Member;
using OMS.Remote.Services.ECommerce.Menu;
using OMS.Remote.Services.ECommerce.Order;
using OMS.Remote.Services.ECommerce.Pages;
using OMS.Remote.Services.ECommerce.PointsTransaction;
using OMS.Remote.Services.ECommerce.SEOPageForm;
using OMS.Remote.Services.FilterableGrid;
using OMS.Remote.Services.Item.History;
using OMS.Remote.Services.Item.Item;
using OMS.Remote.Services.Item.ItemVendor;
using OMS.Remote.Services.Item.VendoxXref;
using OMS.Remote.Services.ItemModification.HandlingIssueLogs;
using OMS.Remote.Services.Modules;
using OMS.Remote.Services.POS.Register;
using OMS.Remote.Services.Pallet;
using OMS.Remote.Services.Pallet.SearchFilters;
using OMS.Remote.Services.PlantCode;
using OMS.Remote.Services.Reports.Common;
using OMS.Remote.Services.Settings.AccountsReceivableModuleSetup;
using OMS.Remote.Services.Settings.V2;
using OMS.Remote.Services.Settings.V2.Customer;
using OMS.Remote.Services.Settings.V2.DataActivation;
using OMS.Remote.Services.Settings.V2.Favorite;
using OMS.Remote.Services.Settings.V2.Keyboard;
using OMS.Remote.Services.Settings.V2.NumberRange;
using OMS.Remote.Services.Settings.V2.Role;
using OMS.Remote.Services.Settings.V2.Tutorial;
using OMS.Remote.Services.Setup.Settings;
using OMS.Resources.Helpers.Interfaces;
using OMS.ViewModels.Core.Base.ItemReceipt.ParsePo;
using OMS.ViewModels.Core.Base.Models.OpenDialog;
using OMS.ViewModels.Core.Behaviors;
using OMS.ViewModels.Core.BusinessRule;
using OMS.ViewModels.Core.BusinessRule.Dlg;
using OMS.ViewModels.Core.Common.CommonInputs.Dialogs.ItemReceipt;
using OMS.ViewModels.Core.Common.Events;
using OMS.ViewModels.Core.Common.FilteringForm.ItemReceiptPalletListForm;
using OMS.ViewModels.Core.Cost.Edit;
using OMS.ViewModels.Core.Customer.Edit.CommandModels;
using OMS.ViewModels.Core.Customer.Receipt.Dialog;
using OMS.ViewModels.Core.DataActivation;
using OMS.ViewModels.Core.Edit;
using OMS.ViewModels.Core.Invoice.Filter;
using OMS.ViewModels.Core.Item.D365Warehouse.Dialog;
using OMS.ViewModels.Core.Item.InventoryTransactions;
using OMS.ViewModels.Core.Item.ItemList;
using OMS.ViewModels.Core.ItemModification.ItemsOnHold.Dialog;
using OMS.ViewModels.Core.ItemModification.WetStampDetails;
using OMS.ViewModels.Core.ItemReceipt.Settings;
using OMS.ViewModels.Core.ItemReceipt.Settings.ReceiptSettings.ItemChecks;
using OMS.ViewModels.Core.Pallet.EditPallet;
using OMS.ViewModels.Core.Pallet.EditPallet.Grid;
using OMS.ViewModels.Core.Pallet.Settings.PalletSelectOptions;
using OMS.ViewModels.Core.Shipping.Edit.Dialog;
using OMS.ViewModels.Core.Shipping.Edit.Settings.AddPalletsToSchedule;
using OMS.ViewModels.Core.ShoppingCarts.Edit.TransactionPanel.V1.Common;
using OMS.ViewModels.Core.ShoppingCarts.Edit.TransactionPanel.V1.MarkdownRule.Dlg;
using OMS.ViewModels.Core.Vendor.Edit.CommandModels.TransactionPanel;
using OMS.ViewModels.CustomerReturn.Edit.Dialogs;
using OMS.AccountsReceivable.CashDetail;
using OMS.Domain.Models.AccountsReceivable.CashDetail;
using OMS.Models.Emails.Enums;
using OMS.Models.Shared.Email.Templates;
using static OMS.Models.Shared.Email.Templates.EmailTemplateTypeEnum;
using OMS.Remote.Services.Common.BinQuickAccess;
using OMS.Remote.Services.Common.Email;
using OMS.Remote.Services.Item.ItemAdjustments;
using OMS.Remote.Services.Item.ItemAdjustmentTypes;
using OMS.Managers.EngineManager;
using OMS.ViewModels.Core.CompanySettings.TaxSettings;
using OMS.Domain.Models.ScheduleNote;
using OMS.Models.Shared.ItemReceipt.ReceiptItemCheckRule.Dialog;
using OMS.Models.Shared.Schedule.Notes;
using OMS.Remote.Services.Common.StorageLocation;
using OMS.Remote.Services.Item.ItemMarks;
using OMS.Remote.Services.Operation.Shipping.SmallPackage;
using OMS.Remote.Services.Operation.Shipping.SmallPackage.AddressCorrectionWarning;
using OMS.Remote.Services.Operation.Shipping.SmallPackage.ShippingSettings.RateShop;
using OMS.Remote.Services.Settings;
using OMS.Remote.Services.Vendor;
using OMS.Resources.Domain.ItemReceipt;
using OMS.Shared.Common.Helpers.Extensions;
using OMS.ViewModels.Core.Base.ItemReceipt.ParsePo.Dialogs;
using OMS.ViewModels.Core.Base.Models.OpenDialog.File;
using OMS.ViewModels.Core.CommonInputs;
using OMS.ViewModels.Core.Customer.Edit.Call;
using OMS.ViewModels.Core.CustomFields;
using OMS.ViewModels.Core.Edit.PDF;
using OMS.ViewModels.Core.ItemModification.XDockingExceptions.Marker;
using OMS.ViewModels.Core.Modules.XDocking;
using OMS.ViewModels.Core.PickTicket.Edit;
using OMS.ViewModels.Core.POS.Finish;
using OMS.ViewModels.Core.Quote.LinkedQuoteSelector;
using OMS.ViewModels.Core.Schedule.PostponedItems;
using OMS.ViewModels.Core.Search.PreSearch;
using OMS.ViewModels.Core.Settings.AccountsReceivableSetup;
using OMS.ViewModels.Core.Shipping.Edit.Dialog.Rates;
using OMS.ViewModels.Core.Vendor.Edit.Communication;
using OMS.ViewModels.Core.Smartform;
using OMS.Models.ApiResponse;
using OMS.Models.Shared.Customer.CustomerViewer;
using OMS.Models.Shared.Pallet.EditPallet.Weight;
using OMS.ViewModels.Core.Shipping.Edit.Dialog.VeltadexIntegration;
using OMS.ViewModels.Core.Utils;
using Vendor;
using OMS.Shared.Common.Models.Filtering.Grouping;
using OMS.Remote.Services.AccountsReceivable;
using OMS.Remote.Services.Modules.FlowControl;
using OMS.ViewModels.Core.FormControls.PopUp;
using OMS.Remote.Services.ECommerce.ItemKit;
using OMS.Remote.Services.Printing;
using OMS.Models.Shared.ECommerce.ItemKit;
using OMS.View.Common;
using OMS.ViewModels.Core.Item.ItemWidget;
using OMS.Models.Shared.Item.ItemWidget;
using OMS.Remote.Services.Item.ItemWidget;
using OMS.ViewModels.Core.Item.ItemList.FilterAppearance;
using OMS.Models.Shared.Item.UnitConversion;
using OMS.Models.Reports.PrintServices;
using OMS.Managers.BarcodePrinter;
using System.Text.Json.Nodes;
using OMS.ViewModels.Core.Settings.v2.Integration;
using OMS.ViewModels.Core.Extensions;
using OMS.Modules.ItemReceipt.Edit.Quality;
#pragma warning disable 1573

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel,
        ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
      /// <summary>
      /// Reconciles the scan logs of one receipt line with its packed quantities, pallet by pallet,
      /// so that after the call each scanned pallet's log total equals what was packed on that
      /// pallet. Returns the total scanned quantity the line ends up with, which the caller can use
      /// in place of the packed sum.
      /// </summary>
      protected virtual async Task<decimal> CreateScanLogForExtraPallets(ItemReceiptItemViewModel orderItem, IList<ItemReceiptPackingItemDto> mappedPackingItems)
        {
            // A receipt or line without an Id has no stored scan logs to match against. The packed
            // total is returned unchanged, and nothing is loaded or written.
            if(Model.Id == null || orderItem.Id == null)
                return mappedPackingItems.Sum(x => x.Qty ?? 0);

            // Logs are looked up by the line and its parent receipt together, so logs of other
            // lines on the same receipt are never touched.
            var originalScanLogs = await _scanLogService.LoadByOrderItemAsync(new OrderItemEntityKey(
                orderItem.Id.Value,
                OMS.Shared.Common.Enums.BusinessObjectType.ItemReceiptItem,
                Model.Id.Value,
                OMS.Shared.Common.Enums.BusinessObjectType.ItemReceipt));

            // Nothing was scanned for this line, so the result is 0 rather than the packed total.
            // Callers must not read a 0 here as "no packing items".
            if(originalScanLogs.Count == 0)
                return 0;

            // Packed quantity per pallet, with a missing Qty counted as 0. Example: two packing
            // items of 4 and 6 on pallet 7 give an entry of 10 for pallet 7.
            var originalQuantitiesByPallet = mappedPackingItems
                .GroupBy(x => x.Pallet?.Id)
                .ToDictionary(x => x.Key, x => x.Sum(y => y.Qty ?? 0));

            // Collects every log whose ScannedQty was changed in memory, so they can all be saved
            // in one update call at the end.
            List<ScanExceptionDto> _modifiedExceptionsList = new();

            // The loop is driven by the scanned pallets, not the packed ones. A pallet that was
            // packed but never scanned gets no new log and does not count toward the returned
            // total.
            foreach(var palletGroup in originalScanLogs.GroupBy(x => x.PalletId))
            {
                // A scanned pallet with no packing item on it counts as packed 0, so all of its
                // scanned quantity is treated as excess and removed below.
                if(!originalQuantitiesByPallet.TryGetValue(palletGroup.Key, out var originalPackingItemQty))
                   originalPackingItemQty = 0;

                var scannedQty = palletGroup
                    .Sum(x => x.ScannedQty);

                // Pallets whose scans already match the packed quantity are left as they are and
                // are not saved again.
                if(scannedQty == originalPackingItemQty)
                    continue;

                // A positive diff means more was scanned than packed, and a negative diff means
                // less. Example: 12 scanned against 10 packed gives 2. 8 scanned against 10 packed
                // gives -2.
                var diff = scannedQty - originalPackingItemQty;

                // Newest log first, judged by CreateDate and then Id. An unsaved log with a null
                // Id counts as 0, so it sorts after saved logs that have the same date.
                // Corrections always land on the most recent scans first.
                var scanLogs = palletGroup
                    .OrderByDescending(x => x.CreateDate)
                    .ThenByDescending(x => x.Id ?? 0)
                    .ToList();

                // A shortfall is made up entirely on the newest log, not spread across logs.
                // Example: logs of 5 (newest) and 3 against 10 packed give diff -2, and the newest
                // becomes 7.
                if(diff < 0)
                {
                    var scanLog = scanLogs.FirstOrDefault();
                    if(scanLog != null)
                    {
                        // Math.Abs turns the negative diff into the amount to add. The log's other
                        // fields are left unchanged.
                        scanLog.ScannedQty += Math.Abs(diff);
                        _modifiedExceptionsList.Add(scanLog);
                    }

                    continue;
                }  

                // An excess is taken off the logs from newest to oldest until it is used up.
                // Example: logs of 3 (newest) and 4 against 5 packed give diff 2, and the newest
                // becomes 1. Against 3 packed, diff is 4: the newest becomes 0 and the older one
                // becomes 3.
                var remaining = diff;
                foreach(var scanLog in scanLogs)
                {
                    if(remaining <= 0)
                        break;

                    // Logs that are already zero or negative are skipped, so a deduction never
                    // pushes a log below zero. If every log is used up before the excess is, the
                    // rest of the excess is not applied anywhere.
                    if(scanLog.ScannedQty <= 0)
                        continue;

                    // Takes no more from a log than it holds.
                    var deduction = Math.Min(scanLog.ScannedQty, remaining);
                    scanLog.ScannedQty -= deduction;
                    remaining -= deduction;

                    // Each log is added at most once, because the loop visits every log a single
                    // time and each log belongs to only one pallet group.
                    _modifiedExceptionsList.Add(scanLog);
                }
            }

            if(_modifiedExceptionsList.Count > 0)
            {
                // Post dates are left unchanged, and recalculation is skipped for this batch.
                await _scanLogService.Update(_modifiedExceptionsList, includePostDateUpdate: false, skipRecalculation: true);
            }

            // The sum is taken over the same log objects that were changed above, so it reflects
            // the corrected quantities, including any that could not be saved because the list was
            // empty.
            return originalScanLogs.Sum(x => x.ScannedQty);
        }

      /// <summary>
      /// Reapplies vendor-dependent data after the vendor changes. loadCost reprices the lines that
      /// have an item selected. updateNumber regenerates the receipt number. The order matters: the
      /// transaction panel and number both need the current SelectedVendor.
      /// </summary>
      private async Task RefreshVendorDataAsync(bool loadCost, bool updateNumber)
        {
            // A payment term that is already set is kept. Only an empty term takes the vendor's
            // default, so switching vendors does not overwrite a term that was chosen before.
            if(PaymentTerm == null)
                PaymentTerm = SelectedVendor?.PaymentTerm;

            // Consignment follows the vendor only while no line comes from a purchase order. Once
            // any line has a PurchaseOrderItemId, the current value is kept. With no vendor
            // selected, it is also left as it is.
            if(SelectedVendor != null && Model.Items.All(x => !x.PurchaseOrderItemId.HasValue))
                Consignment = SelectedVendor.Consignment;

            // A null vendor clears the panel's vendor. Work orders hide the vendor info in the
            // panel.
            TransactionPanel.VendorId = SelectedVendor?.Id;
            TransactionPanel.HideVendorInfo = IsWorkOrder;
            await TransactionPanel.RefreshData(false);

            if(loadCost)
            {
                // Only lines with a selected item are priced. Lines without one keep their cost,
                // and an empty list still goes through the cost call.
                var itemsWithSelection = Items
                    .Where(x => x.SelectedItem != null)
                    .ToList();

                // One batched request for all lines. A missing unit of measure is sent as null,
                // and a null vendor id is passed through as well.
                var itemCosts = await _itemService.LoadItemCosts(itemsWithSelection
                    .Select(x => new ItemUomParamDto
                    {
                        ItemId = x.SelectedItem.Id.Value,
                        UnitOfMeasureId = x.SelectedUnitOfMeasure?.Id
                    })
                    .ToArray(), SelectedVendor?.Id);

                foreach(var item in itemsWithSelection)
                {
                    // Costs are matched back by item Id only. If two lines share an item with
                    // different units of measure, both take the first cost returned for that item.
                    var itemCost = itemCosts.FirstOrDefault(x => x.Id == item.SelectedItem.Id);
                    // When no cost or a null cost comes back, the line keeps its previous ItemCost
                    // instead of being cleared.
                    item.ItemCost = itemCost?.ItemCost ?? item.ItemCost;
                }
            }

            // Work-order receipts keep their number. For other types, the number is regenerated
            // only when the caller asks for it.
            if(ItemReceiptParamModel?.ItemReceiptType != ItemReceiptType.WorkOrder && updateNumber)
            {
                // The current Number is passed in together with the vendor, and the result
                // replaces it. It can also be regenerated with a null vendor.
                Number = await _vendorService.GenerateNumber(
                    OMS.Shared.Common.Enums.BusinessObjectType.ItemReceipt,
                    OMS.Shared.Common.Enums.BusinessObjectState.New,
                    SelectedVendor?.Id,
                    Number);
            }

            // Terms and conditions are only reloaded when a vendor is selected. Clearing the
            // vendor keeps the previous text.
            if(SelectedVendor?.Id != null)
            {
                var companyData = await _companySettingsProvider.LoadCompanyDataByVendor(SelectedVendor.Id.Value, OMS.Shared.Common.Enums.BusinessObjectType.ItemReceipt);
                // An empty or missing text from the company data does not overwrite existing
                // terms, so the field is never blanked by this call.
                if(companyData != null && !string.IsNullOrEmpty(companyData.TermsAndConditions))
                    TermsAndConditions = companyData.TermsAndConditions;
            }
        }
    }
}

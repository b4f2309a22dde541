using DevExpress.Xpf.Core;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Domain.Enums.ActionManager;
using OMS.DomainUtils.Models.Taxes.TaxCalculator;
using OMS.Models.Shared.Address;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Common.SimpleTypes;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.SimpleTypes;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.BuildKit;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Measurements;
using OMS.Models.Shared.PickOrder.SimpleTypes;
using OMS.Models.Shared.ReturnOrder;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Tax.SimpleTypes;
using OMS.Models.Shared.UnitOfMeasure;
using OMS.Remote.Core;
using OMS.Remote.Manager.Measurements;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Discount.Interfaces.Models.Promotion;
using OMS.Shared.Common.Enums.FormBuilder;
using OMS.View.Core.Attributes.Grid;
using OMS.View.Core.Interfaces.Rate;
using OMS.View.Core.UserControls.Base;
using OMS.View.Services.Factories;
using OMS.View.Services.Managers;
using OMS.Ioc.Locators.Core;
using OMS.Ioc.Models.ColumnSelector;
using OMS.Ioc.Models.MenuSelector;
using OMS.ViewModels.Core.Base.Detailed.Customer;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Base.Order.PersonalizationStyle;
using OMS.ViewModels.Core.BusinessRuleValidator.Manager.Managers;
using OMS.ViewModels.Core.Common.Events;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validator;
using OMS.ViewModels.Core.ValidatorItems.Base;
using OMS.View.ViewServices.Managers.Print.Factory;
using OMS.View.ViewServices.Managers.Print.Interfaces;
using OMS.View.ViewServices.Managers.Print.Manager;
using OMS.ViewModels.Discount.Models.Order;
using OMS.ViewModels.Discount.Models.Order.Parser;
using OMS.ViewModels.Payment.Popups.CreateCredit.Base;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.Edit.Calendar;
using OMS.ViewModels.SaleOrder.Edit.Calendar.Managers;
using OMS.ViewModels.SaleOrder.Edit.CustomerOpenSOPayments;
using OMS.ViewModels.SaleOrder.Edit.CustomerOpenSOPayments.Models;
using OMS.ViewModels.SaleOrder.Edit.PrintSaleOrders;
using OMS.ViewModels.SaleOrder.Edit.WorkOrder;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Detailed;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Freight;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Settings;
using OMS.ViewModels.SaleOrder.SaleOrderEmailProperties;
using OMS.ViewModels.SaleOrder.SaleOrders;
using OMS.ViewModels.Serial.Pickers;
using OMS.ViewModels.UnitOfMeasure.UnitOfMeasureDTOConverters;
using OMS.Server.ApiResponse.Shared;
using OMS.Server.ApiResponse.Shared.ResponseConstant;
using OMS.Shared.Common.Dtos.BaseDto.Selector;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.Cache.Managers.CustomerManager;
using OMS.Shared.Common.Managers.Cache.Managers.Generic;
using OMS.View.Controls.Interfaces;
using OMS.View.Managers.StartupWindow.Popups.AddExpenseItems.Base;
using OMS.View.Managers.StartupWindow.Popups.AddExpenseItems.Manager;
using OMS.View.Managers.StartupWindow.Popups.AddExpenseItems.Models;
using OMS.View.Managers.StartupWindow.Popups.CustomerOpenSaleOrderPayments.Base;
using OMS.View.Modules.Calendar.RecururenceSelectionEditor;
using OMS.ViewModels.BaseConnector.Utils.Core;
using OMS.ViewModels.Common.Managers.Locatoization;
using OMS.Managers.Managers.Item;
using OMS.Managers.Models.Common;
using OMS.Managers.Models.Common.Events;
using OMS.Managers.Models.Item;
using OMS.Model.Validator;
using OMS.Domain.Managers.Common;
using OMS.Domain.Managers.PagePopupV2.Managers;
using OMS.Domain.Models.BuildKit;
using OMS.Domain.Models.Carriers;
using OMS.Domain.Models.Carriers.Box;
using OMS.Domain.Models.Carriers.BoundaryCubeOptimization;
using OMS.Domain.Models.Carriers.OrderPackage;
using OMS.Domain.Models.Child;
using OMS.Domain.Models.Communication;
using OMS.Domain.Models.ConfigurationParameter;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.Common;
using OMS.Domain.Models.Customer.Managers.Address;
using OMS.Domain.Models.CustomerPriceGroup;
using OMS.Domain.Models.History.ShareTracking;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Item.SellingItem;
using OMS.Domain.Models.OpenPageActionManager;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PagePopupV2;
using OMS.Domain.Models.PagePopupV2.ViewModels;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.PickOrders;
using OMS.Domain.Models.Promotion;
using OMS.Domain.Models.Promotion.Advance;
using OMS.Domain.Models.ReturnOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Calendar;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.ShareTracking;
using OMS.Domain.Models.SO;
using OMS.Domain.Models.Stats;
using OMS.Domain.Models.Tax;
using OMS.Domain.PageState.Models;
using OMS.Models.CashRegister.Common;
using OMS.Shared.Common.ActionManager;
using OMS.Shared.Common.Discount.Interfaces.Models.Customer;
using OMS.Shared.Common.Interfaces.Transform;
using OMS.Shared.Common.Models.Address;
using OMS.Managers.Managers.Web;
using OMS.Managers.Models.Web;
using OMS.Menus.Managers.Event.CRM;
using OMS.Menus.Managers.Event.Product;
using OMS.Core.Base;
using OMS.Domain.Base;
using OMS.Helper.Reflection;
using OMS.Managers.StartupWindow.Popups.PrintDocuments;
using OMS.View.Controls.UserControls.Base;
using OMS.View.Scanner;
using OMS.View.Utils.UserControls;
using OMS.View.ViewServices.Exceptions;
using OMS.ViewModels.Base.Grid;
using OMS.View.Services.ParameterGrid;
using OMS.View.Services.ParameterGrid.Settings;
using OMS.Domain.Managers.Data;
using OMS.Domain.Managers.Data.Core;
using OMS.Domain.Base.Extensions;
using OMS.Domain.Enums.Customer;
using OMS.Domain.Enums.PagePopupV2;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Managers.Customer.Managers;
using OMS.Domain.Managers.InventoryManager.Interface;
using OMS.Domain.Managers.InventoryManager.Managers;
using OMS.Domain.Managers.ItemManager.Managers;
using OMS.Domain.Managers.ItemManager.Managers.Core;
using OMS.Managers.Managers.Account;
using OMS.Managers.Managers.Account.Models;
using OMS.Managers.Managers.AutomationManager;
using OMS.Managers.Managers.AutomationManager.Models;
using OMS.Managers.Managers.EmailTemplateProvider.Manager;
using OMS.Managers.Managers.GenericList;
using OMS.Managers.Managers.GenericList.SimpleItemTypes;
using OMS.Managers.Managers.History;
using OMS.Managers.Managers.Mail;
using OMS.Managers.Managers.Mail.Models;
using OMS.Managers.Managers.UnitOfMeasure;
using OMS.Managers.StartupWindow;
using OMS.Managers.StartupWindow.Popups.DeleteSaleOrderItem;
using OMS.Managers.StartupWindow.PopupV2.Popups.Command;
using OMS.Messaging.Managers.Messages;
using OMS.Menus.Managers.Enum.CRM;
using OMS.Menus.Managers.Enum.Product;
using OMS.Menus.Managers.Schedule;
using OMS.Menus.Managers.Schedule.Events;
using OMS.Shared.Common.ActionManager.Base.Core;
using OMS.Shared.Common.Discount.Interfaces.Models.Customer.SimpleTypes;
using OMS.Shared.Common.Discount.Interfaces.Models.SimpleTypes;
using OMS.Shared.Common.Managers.Cache.Managers.Account;
using OMS.Shared.Common.Managers.Cache.Managers.History.SO;
using OMS.Shared.Common.Managers.Cache.Managers.PageCache;
using OMS.Shared.Common.Managers.Cache.Managers.User;
using OMS.Shared.Common.Models.ConvertModels;
using OMS.Reports;
using OMS.Reports.Client.Requests;
using OMS.Resources.DisplayString;
using OMS.Utils;
using OMS.Utils.TimeDifference;
using OMS.View.TypedSearchControls;
using OMS.StartupWindow.DAL.Cache.ExpenseItemCacheManager;
using OMS.StartupWindow.Popups.AddExpense;
using OMS.StartupWindow.Popups.AddExpense.Manager;
using OMS.StartupWindow.Popups.AddExpense.Models;
using OMS.View.ReadLabelWindow;
using OMS.View.Services.Common;
using OMS.View.Services.Common.Window;
using OMS.View.Services.Managers.Data.CashRegister;
using OMS.View.Services.Managers.Data.Customer;
using OMS.Ioc.Locators.Data.SaleOrder;
using OMS.View.Services.Managers.PagePopup.Extensions;
using OMS.View.Services.Managers.PagePopup.PagePopupMessagePanel;
using OMS.View.Services.Managers.Window;
using OMS.View.StartupLocationWindow.SaleOrder;
using OMS.View.StartupWindow.StartupLocationWindow.Base;
using OMS.View.ViewServices.Managers.Window;
using OMS.Managers.StartupWindow.Popups.UnavailableQuantity;
using OMS.View.PrintingEditor.Printers;
using OMS.Menus.Managers.Event.SaleOrder;
using OMS.Menus.Managers.Event.SaleOrder.Popups.SaleOrderUnavailableItemQtyPopup;
using OMS.Reports.Client.Data;
using OMS.Reports.DataSources.SaleOrder;
using OMS.Reports.DataSources.SaleOrder.Models;
using OMS.Shared.Common.Discount.Interfaces.Managers;
using OMS.Shared.Common.Discount.Interfaces.Models.Item.SimpleTypes;
using OMS.Shared.Common.Discount.Interfaces.Models.Order.SimpleTypes;
using OMS.Shared.Common.Discount.Interfaces.Models.Promotion.SimpleTypes;
using OMS.Shared.Common.Enums.IContainsSelectedSalesPerson;
using OMS.Shared.Common.ExtensionsHelpers;
using OMS.Models.Client.Contracts.Sale.PersonalizationStyle;
using OMS.View.Services.Managers.DependencyLocator;
using OMS.Ioc.Locators.Core.Selectors;
using OMS.Ioc.Locators.Data.SaleOrder.Core;
using OMS.ViewModels.Popups.AddExpenseItems.Manager;
using OMS.ViewModels.Popups.AddExpenseItems.Models;
using OMS.View.Core.UserControls.Base.Grid;
using OMS.Models.Shared.Base.Address;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Editable;
using OMS.ViewModels.Core.Base.Interfaces.History;
using OMS.ViewModels.Core.Base.OpenPageActionManager;
using OMS.ViewModels.Core.CheckBoxMenuManager;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomerOpenSaleOrderPayments;
using OMS.ViewModels.Core.Locators.Base;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Customer.Common;
using OMS.ViewModels.Customer.CustomerAddress;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Popups.SaleOrderUnavailableItemQtyPopup.Managers;
using OMS.ViewModels.Servicement.ServicementIssue.ActionsManager.DeleteServicement;
using OMS.ViewModels.SO.SaleOrders;
using OMS.Domain.Models.Connector;
using OMS.View.Core.Menus.Base.Enums;
using OMS.Ioc.Locators.Managers.TrackingManager;
using OMS.ViewModels.Common.Locatoization.ToolTip;
using OMS.View.Services.Managers.PagePopup.PagePopupAssemblyGenericProvider.IPagePopupAssemblyGenericProvider;
using OMS.View.Services.Managers.PagePopup.PagePopupFormProvider;
using OMS.View.Services.Managers.PagePopup.Popups;
using OMS.View.Services.Managers.ParameterGrid.Converters;
using OMS.View.Services.Managers.ParameterGrid.SimpleTypes;
using OMS.ViewModels.Core.Base.Adorners;
using OMS.ViewModels.Core.Base.Adorners.Helpers;
using OMS.ViewModels.Core.Base.Address;
using OMS.ViewModels.Core.Base.Detailed;
using OMS.ViewModels.Core.Base.Detailed.Common;
using OMS.ViewModels.Core.Base.Detailed.CustomerAddress;
using OMS.ViewModels.Core.Base.DetailedIdSelector;
using OMS.ViewModels.Core.Base.Editable.Interfaces;
using OMS.ViewModels.Core.Base.HistoryContainer;
using OMS.ViewModels.Core.Base.Interfaces.History.HistoryViewModel;
using OMS.ViewModels.Core.Base.Order.Detailed;
using OMS.ViewModels.Core.Base.Order.ExpenseItem;
using OMS.ViewModels.Core.Base.Order.OrderItemTag;
using OMS.ViewModels.Core.Base.OrderDescription;
using OMS.ViewModels.Core.Base.Settings.FormBuilder;
using OMS.ViewModels.Core.Base.ValueEditor.Decimal;
using OMS.ViewModels.Core.Base.ValueEditor.Decimal.CaretForDecimal;
using OMS.ViewModels.Core.Base.ValueEditor.Nullable;
using OMS.ViewModels.Core.BusinessRuleValidator.Manager.Core;
using OMS.ViewModels.Core.Common.Managers.Color;
using OMS.ViewModels.Core.Common.Managers.Color.Models;
using OMS.ViewModels.Core.Common.Utils;
using OMS.ViewModels.Core.CustomerOpenSaleOrderPayments.Detailed;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.Activity.Base;
using OMS.ViewModels.Core.Managers.ShareTracking;
using OMS.ViewModels.Core.Payments.Interfaces.ForUI;
using OMS.ViewModels.Core.Popups.AvailableQuantity.Managers;
using OMS.ViewModels.Core.Popups.AvailableQuantity.Managers.Factory;
using OMS.ViewModels.Core.ScheduleServices.Enum;
using OMS.ViewModels.Core.Search.Managers;
using OMS.ViewModels.Core.Serial;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Utils;
using OMS.ViewModels.Core.Base.Interfaces.Activity;
using OMS.View.ViewServices.Managers.ActivityManagers.Managers;
using OMS.View.ViewServices.Managers.DevExpress;
using OMS.View.ViewServices.Managers.DevExpress.Statistic;
using OMS.ViewModels.Utils.RowHighlighter.Resources;
using OMS.View.Services.Managers.ParameterGrid.Settings.Providers;
using OMS.Domain.Managers.ActivityManager.Base;
using OMS.Domain.Models.Activity;
using OMS.Domain.Models.CustomerPriceGroup.SimpleTypes;
using OMS.Domain.Models.ItemAdmin.DTOConverters;
using OMS.Managers.Managers.Activity;
using OMS.Managers.Managers.Activity.Models;
using OMS.Managers.Models.Activity;
using OMS.Model.Core;
using OMS.View.Core.UserControls.Base.CustomerAddress;
using OMS.Domain.Models.SO.Detailed;
using OMS.Shared.Common.Managers.Cache.Managers.AutomationManager;
using OMS.Domain.Models.BusinessRuleValidator.Manager.Models;
using OMS.ViewModels.Core.Managers.Common;
using OMS.ViewModels.Core.Settings.FormBuilder.Enums;
using OMS.ViewModels.Core.Subscribers.History;
using OMS.ViewModels.Core.Subscribers.History.Item;
using OMS.Domain.Managers.History;
using OMS.Domain.Managers.Inventory.History;
using OMS.Domain.Managers.ItemManager.Events;
using OMS.Domain.Managers.ItemManager.Managers.Base;
using OMS.Domain.Managers.PromotionManager.Manager;
using OMS.Menus.Managers.Event.History.History.Item;
using OMS.View.Core.Menus.Menus.Base;
using OMS.Models.Shared.Common.ListResult;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Shared.Common.Dtos.Data;
using OMS.Shared.Common.Dtos.ItemBasicDto;
using OMS.Shared.Common.Enums.Core;
using OMS.ViewModels.Core.History;
using OMS.ViewModels.Core.ItemAdmin.Manager;
using OMS.ViewModels.Core.Locatoization;
using OMS.ViewModels.Core.Start;
using OMS.ViewModels.Customer.Common.Managers;
using OMS.View.Core.Menus.Base.Managers.DependencyManager;
using OMS.View.Services.DevExpress.Extensions;
using OMS.View.Services.Managers.Reports.Events;
using OMS.View.ViewServices.Managers.Menus.Managers;
using OMS.ViewModels.BaseConnector.Core.Exceptions;
using OMS.Managers.Managers.Activity.SimpleTypes;
using OMS.Managers.Models.QuickBooks;
using OMS.Domain.Managers.SettingsConfigServices.Core.Service;
using OMS.Domain.Managers.SettingsConfigServices.Popups.PrintSettings;
using OMS.Managers.Managers.ExpandableText;
using OMS.View.Controls.Base;
using OMS.View.Controls.Base.Interfaces.AllowedStateModel;
using OMS.View.Controls.Managers.Manager;
using OMS.View.Controls.Managers.Models;
using OMS.ViewModels.Base.Grid.Core.Managers.Tag;
using OMS.View.Services.ParameterGrid.SimpleTypes;
using OMS.ViewModels.Popups.Branch;
using OMS.View.Core.Menus.Menus;
using OMS.ViewModels.Core.Base.Order.PersonalizationStyle.Manager;
using OMS.Managers.Models.Connector;
using OMS.Managers.Models.Tax;
using OMS.ViewModels.Utils.RowHighlighter;
using OMS.Domain.Managers.Common.SimpleItemType;
using OMS.View.Core.Interfaces.DesignerControls.Grid.Attribute;
using OMS.View.Controls.UserControls.Base.BaseWithVerTabsControl.Base;
using OMS.ViewModels.Core.Common.Events.Args;
using OMS.View.Core.Interfaces.Menus;
using OMS.View.Core.Interfaces.Menus.Base;
using OMS.View.Core.Interfaces.Rate.Managers;
using OMS.ViewModels.Common.Extensions.Methods;
using OMS.View.Controls.Events;
using OMS.ViewModels.Core.Base.Interfaces.Tags;
using OMS.ViewModels.Core.Events;
using OMS.Quoting.Models;
using OMS.Quoting.Models.DTO;
using OMS.CashRegister.Common.Core.Exceptions;
using OMS.CashRegister.Common.Models.Convert;
using OMS.CashRegister.Common.Models.Request;
using OMS.Measurements.Core.Common;
using OMS.Messaging.Models;
using OMS.Models.Shared.AccountManager;
using OMS.Models.Shared.Base.Core;
using OMS.Models.Shared.ConfigurationParameter;
using OMS.Models.Shared.ConfigurationParameter.SimpleTypes;
using OMS.Models.Shared.Customer.ProfitsDto;
using OMS.Models.Shared.Item.Core;
using OMS.Models.Shared.Item.ItemMarkup;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes.Selector;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes.Selector.Core;
using OMS.Shared.Common.Discount.Interfaces.Models.Base;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Discount;
using OMS.Shared.Common.Enums.ReturnOrder;
using OMS.Shared.Common.Enums.SaleOrder.Templates;
using OMS.Shared.Common.Exceptions;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.OrderItem;
using OMS.Shared.Common.Models.Payment;
using OMS.ViewModels.Core.Locatoization.ToolTip;
using OMS.ViewModels.Core.Settings.FormBuilder.Markup;
using OMS.Model.Core.Checker;
using OMS.Reports.Client.Contracts.Data.Convert;
using OMS.Reports.Client.Models.Report;
using OMS.Ioc.Models;
using OMS.ViewModels.Core.Managers.Common.Events;
using OMS.ViewModels.Core.Managers.Common.Events.Base;
using OMS.Domain.Managers.CashRegisterManager;
using OMS.Managers.Models;
using OMS.ECommerce.Managers.QuickBooksManager;
using OMS.View.ViewServices.Reports.Preprint;
using OMS.Menus.Managers.Event;
using OMS.Menus.Managers.Event.SaleOrder.Managers;
using OMS.Managers.Managers.PageCache;
using OMS.Managers.Models.PageCache;
using OMS.Menus.Managers.Event.SaleOrder.Grid.RowMenu;
using OMS.MyObjectMapper;
using OMS.ViewModels.Core.Adorners;
using OMS.Menus.Managers.Events.SaleOrder;
using OMS.ViewModels.Base.Grid.Core;
using OMS.Shared.Common;
using OMS.Shared.Common.Interfaces;
using OMS.View.Controls.Managers;
using OMS.View.Core.UserControls.Base.DetailedPanel;
using OMS.View.Services.ParameterGrid.SimpleTypes.Settings;
using OMS.View.Services.Managers.PagePopup.PagePopupMessagePanel.Base;
using OMS.View.Services.Managers.PagePopup.PagePopupMessagePanel.Popups;
using OMS.ViewModels.Quoting.UpdateQuote.New;
using OMS.ViewModels.Core.Locators.Base.Core;
using OMS.Ioc.Locators.Core.Customer.CustomerAddress;
using OMS.Ioc.Locators.Core.Selectors.DetailedIdSelector;
using OMS.Ioc.Locators.Core.Selectors.DetailedIdSelector.Core;
using OMS.ViewModels.Base.Grid.Managers;
using OMS.Models.Client.Contracts.Dto.Page.Columns;
using OMS.Models.Client.Contracts.Models.Editable;
using OMS.Models.Client.Contracts.Models.Grid;
using OMS.Models.Client.Contracts.Models.Page;
using OMS.View.Core.Models.Grid.DragDrop;
using IIdModel = OMS.Models.Shared.Base.IIdModel;
using NameDto = OMS.Models.Shared.Base.NameDto;
using OMS.ViewModels.Core.Editable.Managers;
using OMS.Domain.Base.Extensions.Core;
using OMS.Domain.Models.SaleOrder.SO;
using OMS.Domain.Models.ServiceManager;
using OMS.Domain.Models.ServiceManager.Managers;
using OMS.Domain.Models.Settings;
using OMS.ViewModels.Core.Base.Commands;
using OMS.ViewModels.Core.Help;
using OMS.Domain.Managers.Common.Core;
using OMS.Domain.Managers.Common.Helpers;
using OMS.Domain.Managers.CustomerOpenSaleOrderPaymentManager.Core;
using OMS.Domain.Managers.SettingsConfigServices.Core;
using OMS.Managers.ActionManager;
using OMS.Managers.Managers.GenericList.Managers;
using OMS.Managers.Models.CustomerOpenSaleOrderPayments;
using OMS.View.Services.Managers.DataTemplate.Managers;
using OMS.Models.Shared.AccountManager.Constants.Managers;
using OMS.Domain.Models.ServiceManager.Managers.Core;
using OMS.Domain.Managers.SettingsConfigServices;
using OMS.Models.Shared.Base.OpenStatus;
using OMS.Models.Shared.Common.Enums;
using OMS.Domain.Managers.CommonManager;
using OMS.Domain.Managers.CommonManager.Core;
using OMS.Domain.Managers.CommonManager.Managers;
using OMS.Models.Shared.Customer.CustomerAddress;
using OMS.Models.Shared.Customer.CustomerAddress.CustomerMapping;
using OMS.Menus.Managers.Event.SaleOrder.Popups.SaleOrderAlternative;
using OMS.Domain.Managers.Common.ExtensionsHelpers;
using OMS.Domain.Managers.Common.Discount.Managers;
using OMS.Domain.Managers.Common.Discount.SimpleTypes;
using OMS.Domain.Managers.CustomerOpenSaleOrderPaymentManager.Interface;
using OMS.Shared.Common.Discount.Interfaces.Models.Order.Core;
using OMS.ViewModels.Core.Base.Interfaces.CustomerOpenPayments;
using OMS.ViewModels.Core.Soc.Common.Detailed.SaleOrder;
using OMS.ViewModels.Core.Layout.Models;
using OMS.ViewModels.Core.Subscribers;
using OMS.ViewModels.BaseConnector.Core.Session;
using OMS.ViewModels.Connector.Popups.ShopifyImportDate;
using OMS.ViewModels.SaleOrder.Connectors;
using OMS.Connector.Common.Enums;
using OMS.Managers.Managers.BaseConnector.Managers.Sync;
using OMS.Managers.Models.BaseConnector.EntityMapper;
using OMS.View.Core.Models.Layout;
using OMS.Ioc.Locators.Core.AddressEntryPopupViewModel;
using OMS.ViewModels.Popups.AddressEntryPopupViewModel;
using OMS.OmsConnect.Common.Enums;
using OMS.ViewModels.SaleOrder.Connectors.Helper;
using OMS.ViewModels.Core.Common.Date;
using OMS.ViewModels.Core.Base.Order.OrderItem.Interfaces;
using OMS.Domain.Managers.BaseConnector.Managers.EntityMapper;
using OMS.Domain.Models.BaseConnector.EntityMapper;
using OMS.Domain.Managers.ServiceManager.Managers;
using OMS.Domain.Models.Common.CustomResult;
using OMS.Domain.Models.CustomResult.SimpleTypes;
using OMS.Domain.Managers.Inventory;
using OMS.ViewModels.Core.Base.Grid.SimpleItemTypes;
using OMS.ViewModels.Common.Managers.Locatoization.Base;
using OMS.Domain.Managers.Stats.CacheManagers;
using OMS.Shared.Common.Managers.Cache.Managers.Settings.FormBuilder;
using OMS.Domain.Models.Item.Managers;
using OMS.Domain.Models.Item.Managers.ItemMarkup;
using OMS.Managers.Managers.BaseConnector.Utils.ItemStatusChecker;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes.Selector.Extensions;
using OMS.View.Core.Interfaces.CellTemplateSelector;
using OMS.View.Core.UserControls.Base.Detailed;
using OMS.View.Core.UserControls.Base.Detailed.Common;
using OMS.View.Core.UserControls.Base.DetailedIdSelector;
using OMS.View.Core.UserControls.Base.DetailedIdSelector.Core;
using OMS.View.Core.UserControls.Base.DetailedPanel.Core;
using OMS.View.Core.UserControls.Base.DetailedPanel.Extensions;
using OMS.View.Services.ParameterGrid.SimpleTypes.GridOptions;
using OMS.View.Services.ParameterGrid.SimpleTypes.Settings.Managers;
using OMS.View.UserControls.Item.ItemPickerLabels;
using OMS.View.ViewServices.Managers.DataTemplate.Managers;
using OMS.Domain.Managers.StartupWindow.Popups.ChangeCustomerAccount;
using OMS.View.StartupWindow.StartupLocationWindow;
using OMS.View.ViewServices.Managers.Address;
using OMS.View.ScreenLocator.Models;
using OMS.Markup.Core.Dtos;
using OMS.Domain.Managers.EntityMapper;
using OMS.Domain.Models.EntityMapper;
using OMS.ViewModels.Connector.Helper;
using OMS.ViewModels.SaleOrder.Connectors.Helper.Extensions;
using OMS.Managers.CreditManager;
using OMS.Shared.Common.Exceptions.Credit;
using OMS.Managers.Managers.CommonManager.Managers;
using OMS.Managers.Managers.Stats;
using OMS.Managers.Managers.Schedule;
using OMS.Managers.Models.Schedule.Recurrence.Models;
using OMS.Model.DataSource;
using OMS.View.Controls.Models;
using OMS.Menus.Managers.Event.CRM.CustomerGrid.Group;
using OMS.View.Controls.Components;
using OMS.View.Core.Interfaces.Core;
using OMS.Domain.Managers.Common.Helpers.History;
using OMS.Domain.Managers.ScheduleManager;
using OMS.View.Services.Managers.PagePopup.PagePopupMessagePanel.Base.Core;
using OMS.Shared.Common.Enums.Payment;
using OMS.SalesPerson.Common.Enums;
using OMS.View.ViewServices.Managers.Notification;
using OMS.ViewModels.Core.Editable.Managers.Core;
using OMS.ViewModels.Core.Base.Commands.Core;
using OMS.Shared.Common.ExtensionsHelpers.Core;
using OMS.Client.Data.Managers;
using OMS.Models.PageState;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.SaleOrder.Warehouse.ReadyToShipOrders.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.Item.Managers.SelectorManagers.Workers.Items;
using OMS.Domain.Models.Item.Managers.SelectorManagers.Workers.Items.Queue.Items;
using OMS.Managers.Managers.Common;
using OMS.Managers.Managers.Web.Models;
using OMS.Shared.Common.Interfaces.Colors;
using OMS.View.Core.UserControls.Base.Grid.Base;
using OMS.ViewModels.Common.Managers.Color;
using OMS.ViewModels.Core.Locators.Helpers;
using Newtonsoft.Json;
using OMS.Domain.Models.Customer.Managers.Base.HttpRequest;
using OMS.Domain.Models.Customer.Managers.Base.ServerRequest;
using OMS.Domain.Models.ECommerce.QuickBooks;
using OMS.Domain.Models.Redistribution;
using OMS.ECommerce.Models.QuickBooks;
using OMS.ECommerce.Models.QuickBooks.Transformer;
using OMS.Shared.Common.Unit.Measurements;
using OMS.ViewModels.Core.Base.Interfaces.Colors;
using OMS.ViewModels.Core.Locators.SearchParameterGrid;
using OMS.ViewModels.Core.NotificationMessage.ViewModels;
using OMS.ViewModels.Core.Settings.FormBuilder.Types.Interfaces;
using OMS.Domain.Managers.Customer.Managers.CustomersResponseCache;
using OMS.ViewModels.Core.Layout.Core;
using OMS.ViewModels.Common.Grid.Core.Base;
using OMS.Domain.Managers.SettingsConfigServices.Common.Constants;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        ICalculateOrderTotal,
        IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        #region Expenses

        /// <summary>
        /// Builds the column picker for the expenses grid and hands it to ExpensesColumnSelector.
        /// The settings key is spelled "Expences" exactly as here; saved layouts are looked up by
        /// this string, so correcting the spelling would orphan any column choices already stored
        /// under the old key.
        /// </summary>
        private async Task<bool> InitExpensesColumnPicker()
        {
            // Each selector comes from the container rather than from new, so it gets whatever
            // dependencies the container injects. Every column is mapped as visible by default
            // (the true argument). A null isVisible means the column's visibility is not gated by
            // any condition.
            ColumnSelectorItemViewModel CreateColumnSelector(string name, Func<bool> isVisible = null)
            {
                var columnSelector = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                columnSelector.Map(name, true, isVisible, null);
                return columnSelector;
            }

            // The order of this list is the order the picker shows the columns. The names are
            // display captions, and they double as identifiers inside the saved settings, so
            // renaming one drops that column's stored visibility.
            var columnSelectors = new List<ColumnSelectorItemViewModel>
            {
                CreateColumnSelector("Description"),
                CreateColumnSelector("UOM"),
                CreateColumnSelector("Markup %"),
                CreateColumnSelector("Amount"),
                CreateColumnSelector("Avail"),
                CreateColumnSelector("Status"),
                CreateColumnSelector("Linked Items", () => IsNotProcessed),
                CreateColumnSelector("Include in SO Total"),
                CreateColumnSelector("Include in PDF")
            };

            // saveSettings: true persists the user's choices under the key above. The bool
            // returned is whatever Init reports and is passed straight through.
            return await ExpensesColumnSelector.Init(columnSelectors, columnSelectorSettingsKey: "Sale Order Edit Expences", saveSettings: true);
        }

        /// <summary>
        /// Every Save* wrapper below first checks CheckOnAllShipOrderPrinted with showPopup: false.
        /// When that check returns true, the save is skipped quietly and false is returned, without
        /// a message. Only ShipAndInvoice calls the check with its default popup behaviour.
        /// </summary>
        private async Task<bool> SaveAndNotReserved(BaseChildControl window)
        {
            if (CheckOnAllShipOrderPrinted(showPopup: false)) return false;

            return await _saleOrderSaveManager.SaveAndNotReserved(window);
        }

        private async Task<bool> SaveAndBackOrder(BaseChildControl window)
        {
            if (CheckOnAllShipOrderPrinted(showPopup: false)) return false;

            return await _saleOrderSaveManager.SaveAndBackOrder(window);
        }

        private async Task<bool> SaveAndCreatePickOrder(BaseChildControl window)
        {
            if (CheckOnAllShipOrderPrinted(showPopup: false)) return false;

            return await _saleOrderSaveManager.SaveAndCreatePickOrder(window);
        }

        /// <summary>
        /// Raises PropertyChanging for every status-related property before the ship call. If the
        /// call fails, PropertyChanged is raised for the same eight names so bindings re-read the
        /// values they had. On success, no PropertyChanged is raised here.
        /// </summary>
        private async Task<bool> ShipAndInvoice(BaseChildControl window)
        {
            // Unlike the save wrappers, this check uses the default showPopup, so a blocked
            // ship-and-invoice can be surfaced to the user.
            if (CheckOnAllShipOrderPrinted()) return false;

            OnPropertyChanging(nameof(Shipping));
            OnPropertyChanging(nameof(Reserved));
            OnPropertyChanging(nameof(Invoiced));
            OnPropertyChanging(nameof(Picking));
            OnPropertyChanging(nameof(PostTime));
            OnPropertyChanging(nameof(BackOrdered));
            OnPropertyChanging(nameof(BackOrder));
            OnPropertyChanging(nameof(Status));

            // Totals are recalculated before the call so ShipAndInvoice receives this view model
            // with current amounts.
            CalculateTotalAmount();

            var result = await _saleOrderUtilsManager.ShipAndInvoice(this, window);

            // Matches a null result as well as Success == false. Both cases take the
            // rollback-notification path and return false, so a null response is treated as a
            // failure rather than throwing.
            if (result is not { Success: true })
            {
                OnPropertyChanged(nameof(Shipping));
                OnPropertyChanged(nameof(Reserved));
                OnPropertyChanged(nameof(Invoiced));
                OnPropertyChanged(nameof(Picking));
                OnPropertyChanged(nameof(PostTime));
                OnPropertyChanged(nameof(BackOrdered));
                OnPropertyChanged(nameof(BackOrder));
                OnPropertyChanged(nameof(Status));

                // Recalculated again after a failure, so the totals match whatever state the
                // failed call left behind.
                CalculateTotalAmount();

                return false;
            }

            // Only reachable when Success is true, so this always returns true.
            return result.Success;
        }

        /// <summary>
        /// Copies the given address into Model.Address, refreshes the postal code, and optionally
        /// pushes the address to the customer's shipping address. Nothing happens while disposing,
        /// or when value or Model is null.
        /// </summary>
        private async Task UpdateShippingAddressAsync(OrderAddressDto value, bool updateCustomerAddress = false)
        {
            if (IsDisposing || value == null || Model == null)
                return;

            // A change exists when the model has no address but the incoming one is non-empty, or
            // when SamePlaceNullAble reports the two places differ. When both are null or empty,
            // nothing is copied and no postal lookup runs.
            bool hasChanges = (Model.Address == null &&
                               value.Address.IsNotNullOrEmpty())
                              || !Model.Address.SamePlaceNullAble(value.Address);

            if (hasChanges)
            {
                // The model address is created on demand so the field-by-field copy below has a
                // target.
                if (Model.Address == null)
                {
                    Model.Address = new AddressModel();
                }

                // Fields are copied one by one rather than by replacing the reference, so
                // Model.Address stays the same instance. If value.Address is null, every field is
                // set to null.
                Model.Address.AddressLine1 = value.Address?.AddressLine1;
                Model.Address.AddressLine2 = value.Address?.AddressLine2;
                Model.Address.City = value.Address?.City;
                Model.Address.Country = value.Address?.Country;
                Model.Address.State = value.Address?.State;
                Model.Address.ZipCode = value.Address?.ZipCode;

                // The WordiPlex variants are copied alongside the plain fields so the two sets
                // stay in step. No WordiPlex state field is copied.
                Model.Address.AddressLine1WordiPlex = value.Address?.AddressLine1WordiPlex;
                Model.Address.AddressLine2WordiPlex = value.Address?.AddressLine2WordiPlex;
                Model.Address.CityWordiPlex = value.Address?.CityWordiPlex;
                Model.Address.CountryWordiPlex = value.Address?.CountryWordiPlex;
                Model.Address.ZipCodeWordiPlex = value.Address?.ZipCodeWordiPlex;

                // Model.City mirrors the address city and is kept in sync here.
                Model.City = value.Address?.City;

                // The postal code is looked up from the address that was just copied into the
                // model, not from value. ZipCode and State are not passed to the lookup.
                var response = await _saleOrderUtilsManager.GetPostalCode(
                    Model.Address?.AddressLine1,
                    Model.Address?.AddressLine2,
                    Model.Address?.City,
                    Model.Address?.Country).FromAsync();

                // A failed lookup clears Postal to null rather than keeping the previous value, so
                // a stale postal code never survives an address change.
                Model.Address.Postal = response.Success ? response.Content.Data : null;

                // The actions panel is refreshed with PostToAddress after the model has been
                // updated, so it shows the new post address.
                await SaleOrderActionsManagerPanelViewModel.UpdateOnlyPostAddressAsync(PostToAddress);
            }

            // When AddRateUpdateWithFreightManager returns true, the method stops here. In that
            // case the customer-address update below is skipped even if updateCustomerAddress was
            // requested. This check runs even when the address did not change.
            if (AddRateUpdateWithFreightManager(nameof(Shipping)))
                return;

            if (updateCustomerAddress)
            {
                // The whole Address reference from value is assigned here, unlike the field copy
                // into Model.Address above. The customer address list is then told to refresh that
                // entry.
                CustomerShippingAddress.Address = value.Address;
                CustomerShippingAddress.IsUsePostalCode = value.IsUsePostalCode;

                CustomerOrderAddressesViewModel.Update(CustomerShippingAddress);
            }
        }

        /// <summary>
        /// Always stores the selection. When updateOrderAddress is false, only the selection
        /// changes and the order address is left as it is. Otherwise the order address is updated
        /// without touching the customer address.
        /// </summary>
        private async Task UpdateSelectedShippingAddressAsync(CustomerAddressDto value, bool updateOrderAddress = true)
        {
            SelectedCustomerShippingAddress = value;

            if (!updateOrderAddress) return;

            await UpdateShippingAddressAsync(SelectedCustomerShippingAddress);
        }

        #endregion

        #region Status

        private void ApproveSaleOrder(long id)
        {
            _saleOrderUtilsManager.ApproveSaleOrder(id);
        }

        /// <summary>
        /// A rejection does not change local state directly; it reloads the order by id. Forget()
        /// starts the refresh without awaiting it, so this method returns before the reload
        /// completes.
        /// </summary>
        private void RejectByUserSaleOrder(long id)
        {
            Refresh(id).Forget();
        }

        #endregion

        #region Items

        /// <summary>
        /// Deletion is allowed when at least one non-empty expense row is checked. Failing that, it
        /// is allowed when the focused row is a non-empty expense. Empty placeholder rows never
        /// count. A null Expenses collection yields false.
        /// </summary>
        private bool CanDeleteExpense()
        {
            var selectedItems = Expenses?.Where(x => !x.IsEmptyItem && x.Selected).ToList();

            if (selectedItems == null || selectedItems.Count == 0)
            {
                if (SelectedExpense?.IsEmptyItem == false)
                {
                    // The focused row is used only as a fallback when no rows are checked.
                    selectedItems = [SelectedExpense];
                }
            }

            return selectedItems is { Count: > 0 };
        }

        /// <summary>
        /// Uses the same selection rule as CanDeleteExpense, but assumes Expenses is not null. It
        /// relies on the command's can-execute check having run first.
        /// </summary>
        private void DeleteExpense()
        {
            var selectedItems = Expenses.Where(x => !x.IsEmptyItem && x.Selected).ToList();

            if (selectedItems.Count == 0)
            {
                if (SelectedExpense?.IsEmptyItem == false) selectedItems.Add(SelectedExpense);
            }

            if (selectedItems.Count == 0) return;

            var items = new List<SaleOrderItemExpenseItemViewModel>();

            foreach (var selectedItem in selectedItems)
            {
                // Removes duplicate rows by Id so no expense is passed twice to DeleteExpense. The
                // first row seen for each Id is kept.
                if (items.Any(x => x.Id == selectedItem.Id)) continue;

                items.Add(selectedItem);
            }

            var data = _saleOrderItemActionsManager.DeleteExpense(this, items);

            // When the delete returns data, it is shown in the actions panel. The cast requires
            // SaleOrderActionsManagerPanelViewModel to be a DetailedPanelViewModel, or it will
            // throw.
            if (data != null && data.Count > 0)
            {
                ((DetailedPanelViewModel)SaleOrderActionsManagerPanelViewModel).Show(data);
            }

            // Totals and counts are refreshed even when the returned data is empty, because the
            // rows may already have been removed.
            CalculateTotalAmount();
            UpdateCounts();
        }

        /// <summary>
        /// Uses the same selection rule as delete. Voiding is offered if any selected row can be
        /// voided, not only if all of them can.
        /// </summary>
        private bool CanVoidExpense()
        {
            var selectedItems = Expenses.Where(x => !x.IsEmptyItem && x.Selected).ToList();

            if (selectedItems.Count == 0)
            {
                if (SelectedExpense?.IsEmptyItem == false) selectedItems.Add(SelectedExpense);
            }

            if (selectedItems.Count == 0) return false;

            return selectedItems.Any(x => x.CanVoidItem);
        }

        #endregion

        #region SaleOrder print

        /// <summary>
        /// Print configuration covers real product lines only. Empty rows, rows with no selected
        /// item, labour charges and group sub-items are excluded. Excluding rows with no selected
        /// item also keeps the .Id.Value access in the mapper from dereferencing a null model.
        /// </summary>
        private IList<PrintOrderItemConfigModel> MapPrintConfiguration()
        {
            return OrderItems.Where(x => !x.IsEmptyItem && x.SelectedItemShortModel != null && x.SelectedItemShortModel.Type != ItemType.LabourCharge && x is not SaleOrderGroupSubItemViewModel)
                .Select(MapPrintConfiguration).ToList();
        }

        /// <summary>
        /// PrintQty starts equal to the ordered quantity. ItemId assumes the selected item has an
        /// Id, and .Value throws if it is null. Description takes only the first description text,
        /// or null when there are none.
        /// </summary>
        private PrintOrderItemConfigModel MapPrintConfiguration(SaleOrderItemViewModel orderItemViewModel)
        {
            return new()
            {
                Id = orderItemViewModel.Model.Id,
                Index = orderItemViewModel.RowOrderNumber,
                ItemId = orderItemViewModel.SelectedItemShortModel.Id.Value,
                Name = orderItemViewModel.SelectedItemShortModel.Name,
                Description = orderItemViewModel.Descriptions?.FirstOrDefault()?.Text,
                PrintQty = orderItemViewModel.Ordered,
                OrderQty = orderItemViewModel.Ordered,
                Rate = orderItemViewModel.Rate,
                Amount = orderItemViewModel.Amount,
                UnitOfMeasure = orderItemViewModel.SelectedUnitOfMeasure,
                ItemType = orderItemViewModel.SelectedItemShortModel.Type,
                Status = orderItemViewModel.Status,
                DiscountRate = orderItemViewModel.DiscountRate,
                InternalUniqueId = orderItemViewModel.Model.InternalUniqueId
            };
        }

        #endregion

        #region ShowColumns
        /// <summary>
        /// The area column needs both the ShowArea flag and the form-builder setting set to display
        /// on the UI. A missing sale-order or area setting hides the column.
        /// </summary>
        private bool ShowAreaColumn()
        {
            return ShowArea && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Area?.DisplayOnUi is true;
        }

        /// <summary>
        /// The brand column needs brands enabled and the display setting on. With split shipping,
        /// it is hidden only when HideOnSpecificCase is explicitly true; a missing setting keeps
        /// the column visible.
        /// </summary>
        private bool ShowBrandColumn()
        {
            if (!UseBrands || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Brand?.DisplayOnUi is not true) return false;

            return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Brand?.HideOnSpecificCase is not true;
        }

        /// <summary>
        /// Follows the same rule as brand: the category column is hidden under split shipping only
        /// when HideOnSpecificCase is true.
        /// </summary>
        private bool ShowCategoryColumn()
        {
            if (!UseCategories || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Category?.DisplayOnUi is not true) return false;

            return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Category?.HideOnSpecificCase is not true;
        }

        /// <summary>
        /// The case columns are enabled by the item settings, which must list the SalesOrder
        /// display option. Under split shipping, the sale-order setting can hide them. UseCases
        /// gates the final result. The same pattern repeats for number of cases and cases per
        /// pallet.
        /// </summary>
        private bool ShowUnitPerCaseColumn()
        {
            bool show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.SalesOrder) is true &&
                        (!SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.UnitsPerCase?.HideOnSpecificCase is not true);

            return UseCases && show;
        }

        private bool ShowNumOfCasesColumn()
        {
            bool show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.SalesOrder) is true &&
                        (!SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.NumOfCases?.HideOnSpecificCase is not true);

            return UseCases && show;
        }

        private bool ShowCasePerPalletColumn()
        {
            bool show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.SalesOrder) is true &&
                        (!SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.CasePerPallet?.HideOnSpecificCase is not true);

            return UseCases && show;
        }
        #endregion
    }
}

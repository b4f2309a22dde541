/*
 * Loads the stored settings for the item being edited into this view model, or fills in defaults
 * when there are none. The settings come from the item group service, keyed by the current item's
 * id or, when copying, by the source item's id. When the settings section can be shown, a first
 * block either applies task-group, material and task-flow defaults or maps the stored settings,
 * and then refreshes related work orders. A second block copies the stored flags, dimensions,
 * weight, carrier and questions into properties, some through backing fields with explicit change
 * notifications. An item with no id gets its units from global packaging settings and one blank
 * question.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MireDex.Client.Commands;
using NLog;
using OMS.Controls;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Managers;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Vendor;
using OMS.ViewModels.Warehouse;
using OMS.ViewModels.WorkOrder;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers;
using OMS.Shared.Common.Managers.Weight.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using UomDto = OMS.UnitOfMeasure.Models.UnitOfMeasureDto;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel,
        IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        /// <summary>
        /// Each step is awaited in turn, so properties are filled in a fixed order and the second
        /// block can reuse the settings loaded by the first.
        /// </summary>
        private async Task LoadItemSettings()
        {
            ItemSettingsDto settings = null;
            decimal? weightLb;
            decimal? weightOz;
            // A copy reads the settings of its source item, so it starts with the source's values
            // while keeping its own id.
            var itemIdForSettingsLoad = IsCopyItem ? OriginalId : Id;

            // This flag gates only the defaults, the mapping and the first load; the block
            // starting at the item-id check below runs either way.
            if (CanShowSettings)
            {
                // An item that has no id yet has nothing stored, so it gets mixed material mode,
                // order-by-order task flow and extra task groups enabled.
                if (itemIdForSettingsLoad == null)
                {
                    EnablingAddingMoreTaskGroups = true;
                    MaterialMode = MaterialMode.Mixed;
                    TaskFlowMode = TaskFlowMode.OrderByOrder;
                }
                else
                {
                    settings = await _itemGroupService.LoadItemSettingsAsync(itemIdForSettingsLoad.Value);
                    // No stored settings is handled like a new item and gets the same three
                    // defaults.
                    if (settings == null)
                    {
                        EnablingAddingMoreTaskGroups = true;
                        MaterialMode = MaterialMode.Mixed;
                        TaskFlowMode = TaskFlowMode.OrderByOrder;
                    }
                    else
                    {
                        // Related work orders are refreshed only after MapSettings has finished.
                        await MapSettings(settings);
                        UpdateRelatedWorkOrders();
                    }
                }
            }
            else
            {
                // With the settings section hidden, no mapping happens, but related work orders
                // are still refreshed.
                UpdateRelatedWorkOrders();
            }

            if (itemIdForSettingsLoad != null)
            {
                // This reuses the object from the first block, so the service is called again only
                // if that call was skipped or returned null.
                if (settings == null)
                {
                    settings = await _itemGroupService.LoadItemSettingsAsync(itemIdForSettingsLoad.Value);
                }

                // If nothing is stored, every property below keeps its current value, and
                // Questions is left as it was.
                if (settings != null)
                {
                    CanCreatePoRequest = settings.CanCreatePoRequest;
                    EnableRestockingFee = settings.EnableRestockingFee;
                    DontUpdateCostAutomatically = settings.DontUpdateCostAutomatically;
                    DontUpdatePriceAutomatically = settings.DontUpdatePriceAutomatically;
                    ExcludeFromCustomerDiscount = settings.ExcludeFromCustomerDiscount;
                    ExcludeFromWarehouseDiscount = settings.ExcludeFromWarehouseDiscount;
                    RestockingFeeType = settings.RestockingFeeType;
                    RestockingFeeValue = settings.RestockingFeeValue;
                    Height = settings.Height;
                    Width = settings.Width;
                    Length = settings.Length;
                    TotalCBM = settings.TotalCartonCBM;
                    SelectedSizeUom = settings.SizeUom;
                    SelectedWeightUom = settings.WeightUom;
                    SelectedTariff = settings.Tariff;
                    SelectedDuty = settings.Duty;
                    DoNotAssignVendorWhenPurchasingOrComparison = settings.DoNotAssignVendorWhenPurchasingOrComparison;
                    DoNotShowOnApp = settings.DoNotShowOnApp;
                    IsFreightItem = settings.IsFreightItem;
                    HideOnItemReceipt = settings.HideOnItemReceipt;
                    DontApplyLandedCost = settings.DontApplyLandedCost;
                    ExcludeFromReportsAndDashboard = settings.ExcludeFromReportsAndDashboard;
                    ExcludeFromPickOrder = settings.ExcludeFromPickOrder;
                    SelectedDefaultNotReserveType = settings.DefaultNotReserveType;
                    DontReserveItemAutomatically = settings.DontReserveItemAutomatically;
                    CanBeApprovedWithZeroPrice = settings.CanBeApprovedWithZeroPrice;
                    IgnoreDefaultPickSetting = settings.IgnoreDefaultPickSetting;
                    RequireNotAnonymousCustomer = settings.RequireNotAnonymousCustomer;
                    // These two values go straight into backing fields without their setters;
                    // DefaultForGiftCards is announced a few lines down.
                    _defaultForGiftCards = settings.DefaultForGiftCards;
                    _defaultForVouchers = settings.DefaultForVouchers;
                    DoNotShowOnComparisonScreen = settings.DoNotShowOnComparisonScreen;
                    HideOnBulkPurchasing = settings.HideOnBulkPurchasing;
                    AlwaysPerItem = settings.AlwaysPerItem;
                    IsDropShip = settings.IsDropShip;
                    DontOverrideRateOnCustomerChange = settings.DontOverrideRateOnCustomerChange;
                    LineProduction = settings.LineProduction;
                    IgnoreAllDiscountTypes = settings.IgnoreAllDiscountTypes;
                    DontAddPackagingRulesAfterSavingOrder = settings.DontAddPackagingRulesAfterSavingOrder;

                    // SyncAs is also set through its field, with the change raised by hand right
                    // after.
                    _syncAs = settings.SyncAs;

                    RaisePropertyChanged(() => SyncAs);

                    // A copy keeps neither the source's settings record id nor its work order
                    // template.
                    if (!IsCopyItem)
                    {
                        _settingId = settings.Id;
                        SelectedWorkOrderTemplate = settings.WorkOrderTemplate;
                    }

                    RaisePropertyChanged(() => DefaultForGiftCards);

                    // With no stored weight, WeightLb and WeightOz keep their current values;
                    // otherwise the weight manager splits the one value into the two fields.
                    if (settings.Weight.HasValue)
                    {
                        _weightManager.WeightToPoundsOunces(settings.Weight.Value, out weightLb, out weightOz);
                        WeightLb = weightLb;
                        WeightOz = weightOz;
                    }

                    // Carrier and service type are set through their fields. Their change
                    // notifications are raised only after package types have loaded for the
                    // preferred package type.
                    _carrier = settings.PreferredCarrier;
                    _serviceType = settings.PreferredServiceType;

                    await TryLoadPackageTypesAsync(settings.PreferredPackageType);
                    RaisePropertyChanged(() => Carrier);
                    RaisePropertyChanged(() => ServiceType);

                    _splitCarrier = settings.SplitCarrier;
                    RaisePropertyChanged(() => SplitCarrier);

                    // Each stored question is wrapped in its own edit view model; a null list
                    // becomes an empty collection.
                    var questions = settings.Questions?.Select(x => new QuestionEditViewModel
                    {
                        Model = x,
                    }).ToList();

                    Questions = new ObservableRangeCollection<QuestionEditViewModel>(questions ??
                        new List<QuestionEditViewModel>());

                    // An empty question list gets one entry from AddQuestion, so the editor never
                    // loads with no questions.
                    if (Questions.Count == 0)
                    {
                        AddQuestion();
                    }
                }
            }
            else
            {
                // Without an item id, size and weight units come from the global settings, and
                // only when packaging is in use; with no id set, that unit is left unchanged.
                if (_settings.UsePackaging)
                {
                    if (_settings.ItemSizeUnitOfMeasureId != null)
                    {
                        SelectedSizeUom = await _unitOfMeasureManager.LoadById(_settings.ItemSizeUnitOfMeasureId.Value);
                    }

                    if (_settings.PackageWeightUnitOfMeasureId != null)
                    {
                        // The weight unit is written to its backing field, so unlike
                        // SelectedSizeUom above, no property setter runs here.
                        _selectedWeightUom = await _unitOfMeasureManager.LoadById(_settings.PackageWeightUnitOfMeasureId.Value);
                    }
                }

                // An item with no id always starts with a fresh list holding just the question
                // added by AddQuestion.
                Questions = new ObservableRangeCollection<QuestionEditViewModel>(new List<QuestionEditViewModel>());
                AddQuestion();
            }
        }
    }
}

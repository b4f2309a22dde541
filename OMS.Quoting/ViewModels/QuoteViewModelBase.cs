/*
 * Generic base view model for editing a model that carries requested and confirmed delivery dates
 * and truck type names, adding truck type search and company date and time presets. Initialization
 * runs the base initialization first, then loads company settings into OrderDateSettings and fills
 * PresetDays and PresetTimes from the settings provider. The calculated properties read Model, so
 * Map (or the base class) must set it before they are bound. When Model is null, the two date-text
 * properties fall back to the not-defined resource text.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Quoting.Models;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Resources;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace OMS.Quoting.ViewModels
{
    /// <summary>
    /// The constraint supplies the requested and confirmed members that the calculated properties
    /// read from Model.
    /// </summary>
    public class QuoteViewModelBase<T> : EditViewModel<T> where T : IRequestedConfirmedBase
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly TruckTypeService _truckTypeService;

        private ObservableCollection<NameDto> _truckTypes;
        private NameDto _selectedConfirmedTruckType;
        private ObservableCollection<PresetTimeSettingDto> _presetTimes;
        private ObservableCollection<PresetDaySettingDto> _presetDays;
        private OrderDateSettingsModel _orderDateSettings;

        #region Constructor

        public QuoteViewModelBase(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, CompanySettingsProvider companySettingsProvider, TruckTypeService truckTypeService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
            _truckTypeService = truckTypeService;
        }

        #endregion

        #region Command

        /// <summary>
        /// Each run of the command replaces TruckTypes with the latest search results instead of
        /// merging them into the previous list.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypeByNameCommand =>
            GetAsyncCommand(() => SearchTruckTypeByNameCommand, SearchTruckTypeByName);

        #endregion

        #region Property

        #region Model data

        public ObservableCollection<NameDto> TruckTypes
        {
            get => _truckTypes;
            set => SetProperty(() => TruckTypes, ref _truckTypes, value);
        }

        public NameDto SelectedConfirmedTruckType
        {
            get => _selectedConfirmedTruckType;
            set => SetProperty(() => SelectedConfirmedTruckType, ref _selectedConfirmedTruckType, value);
        }

        public ObservableCollection<PresetTimeSettingDto> PresetTimes
        {
            get => _presetTimes;
            set => SetProperty(() => PresetTimes, ref _presetTimes, value);
        }

        public ObservableCollection<PresetDaySettingDto> PresetDays
        {
            get => _presetDays;
            set => SetProperty(() => PresetDays, ref _presetDays, value);
        }

        public OrderDateSettingsModel OrderDateSettings
        {
            get => _orderDateSettings;
            set => SetProperty(() => OrderDateSettings, ref _orderDateSettings, value);
        }

        #endregion

        #region Calculated

        public OrderDateModel ConfirmedDeliveryDate
        {
            get => Model.ConfirmedDeliveryDate;
            // The value is written through to Model.ConfirmedDeliveryDate, and the getter has no
            // null check, so Model must be set before this property is read or assigned.
            set => SetProperty(() => ConfirmedDeliveryDate, () => Model.ConfirmedDeliveryDate, Model, value);
        }

        public string DeliveryDateAndTime =>
            Model is null
                ? Dictionary.NotDefined
                : DateFromToHelper.GetDateAndTime(Model.RequestedDeliveryDate);

        /// <summary>
        /// Reads through ConfirmedDeliveryDate, which is safe here only because the null check on
        /// Model comes first.
        /// </summary>
        public string ConfirmedDateAndTime =>
            Model is null
                ? Dictionary.NotDefined
                : DateFromToHelper.GetDateAndTime(ConfirmedDeliveryDate);

        /// <summary>
        /// The result is Equals only when both names are non-null and match by ordinal string
        /// comparison: "Box" and "box" give NonEquals, and so do two nulls or a null Model.
        /// </summary>
        public ComparisonResultType TruckTypeComparisonResultType => Model?.RequestedTruckTypeName != null && Model.ConfirmedTruckTypeName != null && Model.RequestedTruckTypeName == Model.ConfirmedTruckTypeName
                                                                            ? ComparisonResultType.Equals
                                                                            : ComparisonResultType.NonEquals;

        #endregion

        #endregion

        /// <summary>
        /// This only assigns Model; derived types can override it to copy more data.
        /// </summary>
        public virtual void Map(T model)
        {
            Model = model;
        }

        /// <summary>
        /// Settings are loaded whatever the base result is, and that base result is returned
        /// unchanged.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            var companySettings = await _companySettingsProvider.Get();

            // CanSetTime is true if either selector is on; for example, EnableShippingTime false
            // and DateSelector true give CanSetTime true, ShowTimeSelector false and
            // ShowDateSelector true.
            OrderDateSettings = new OrderDateSettingsModel
            {
                CanSetTime = companySettings.EnableShippingTime || companySettings.DateSelector,
                ShowTimeSelector = companySettings.EnableShippingTime,
                ShowDateSelector = companySettings.DateSelector,
                AutoOpenOptions = companySettings.AutoOpenOptions,
                PromptForShippingTime = companySettings.PromptForShippingTime
            };

            var presetTimeSettings = await _companySettingsProvider.GetPresetTimesSettings();
            var presetDates = await _companySettingsProvider.GetFilteredPresetDaysSettings();

            // New collections are assigned instead of refilling the old ones, so bindings are
            // notified through SetProperty.
            PresetDays = new(presetDates);
            PresetTimes = new(presetTimeSettings);

            return result;
        }

        private async Task<bool> SearchTruckTypeByName(SearchFilterModel filter)
        {
            var carriers = await _truckTypeService.Search(filter.GetNameFilter());

            TruckTypes = new ObservableCollection<NameDto>(carriers);

            // Always returns true; any exception from the search service propagates to the
            // command.
            return true;
        }
    }
}

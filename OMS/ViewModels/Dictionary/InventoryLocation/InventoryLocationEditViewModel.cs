/*
 * Backs the create and edit form for one inventory location. It reads the Id and an optional
 * warehouse id from the view parameters, then either loads the existing location or prefills the
 * warehouse on a new model, and exposes the model's fields to the view. Both the Name setter and
 * Save ask InventoryLocationService whether the name is free within the chosen warehouse, and
 * store the answer in IsNameUnique, which the ServerUniqueRule on Name reads. A successful save
 * copies the stored id onto the model and broadcasts the model as AddedNewModel so that open lists
 * can refresh. Warehouse search results are paged into Warehouses, and Print sends one label for
 * the current model.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.DataSources.Label.LocationLabel;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.InventoryLocation
{
    using Dictionary = OMS.Resources.Dictionary;
    public class InventoryLocationEditViewModel : EditViewModel<InventoryLocationEditDto>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly WarehouseService _warehouseService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly MessageDialog _messageDialog;
        private readonly LabelPrintProvider _labelPrintProvider;
        /// <summary>
        /// Holds the latest server answer about the name. A false value makes the ServerUniqueRule
        /// on Name fail.
        /// </summary>
        private bool _isNameUnique;
        /// <summary>
        /// Warehouse id received as InputParameter, normally the warehouse selected in the list. It
        /// is read only when a new location is being created.
        /// </summary>
        private long? _initWarehouseId;
        /// <summary>
        /// Stays null until the first SearchWarehouses call fills it.
        /// </summary>
        private ObservableRangeCollection<NameDto> _warehouses;

        public InventoryLocationEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, InventoryLocationService inventoryLocationService, NavigationExplorer navigationExplorer, WarehouseService warehouseService, MessageDialog messageDialog, LabelPrintProvider labelPrintProvider) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _inventoryLocationService = inventoryLocationService;
            _navigationExplorer = navigationExplorer;
            _warehouseService = warehouseService;
            _messageDialog = messageDialog;
            _labelPrintProvider = labelPrintProvider;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand =>
            GetAsyncCommand(() => SearchWarehousesCommand, SearchWarehouses);

        public SimpleAsyncDelegateCommand PrintCommand =>
            GetAsyncCommand(() => PrintCommand, Print);

        /// <summary>
        /// ServerUniqueRule names this property through IsUniqueProperty, so it must keep this name
        /// and raise change notifications.
        /// </summary>
        public bool IsNameUnique
        {
            get => _isNameUnique;
            set
            {
                _isNameUnique = value;
                RaisePropertyChanged(() => IsNameUnique);
            }
        }

        /// <summary>
        /// The rules run in order: required first, then server uniqueness, then a 50-character
        /// limit.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 2, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, Order = 3)]
        public string Name
        {
            get => Model.Name;
            set
            {
                // The uniqueness check starts without being awaited. The uniqueness error can
                // therefore appear after the setter has already returned.
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
            }
        }

        public ObservableRangeCollection<NameDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        /// <summary>
        /// These flags are read straight from the model and have no setters here. Only CoreLocation
        /// raises a change notification, in CheckCoreLocation.
        /// </summary>
        public InventoryLocationType LocationType => Model.LocationType;

        public int? Index => Model.Index;

        /// <summary>
        /// The name uniqueness check sends Warehouse.Id, so a name only has to be unique inside the
        /// chosen warehouse.
        /// </summary>
        [RequiredRule]
        public NameDto Warehouse { get => Model.Warehouse; set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value); }

        public bool IsDefaultPalletLocation => Model.IsDefaultPalletLocation;

        public bool IsDefaultReceiveLocation => Model.IsDefaultReceiveLocation;

        public bool DisplayOnMovement => Model.DisplayOnMovement;

        public bool CoreLocation => Model.CoreLocation;

        public bool IsDefaultPickLocation => Model.IsDefaultPickLocation;

        public bool DoNotSendStockToECommerce => Model.DoNotSendStockToECommerce;

        public bool Unknown => Model.Unknown;

        public bool IsDefaultReturnLocation => Model.IsDefaultReturnLocation;

        public bool IsInactive => Model.IsInactive;

        protected override void InitViewParamsInternal()
        {
            // A null Id means the form creates a new location.
            Id = ViewParams.Get<long?>("Id");
            if (ViewParams.HasValue<long>("InputParameter"))
            {
                _initWarehouseId = ViewParams.Get<long>("InputParameter");
            }
        }

        /// <summary>
        /// An existing location is loaded by its Id; for a new location (Id is null) the warehouse
        /// is prefilled from the list's selection before the form is shown.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var initializeResult = await base.InitializeInternal()
                .ConfigureAwait(false);
            // After the loaded model replaces the default one, the uniqueness check runs against
            // the loaded name.
            if (initializeResult && Id.HasValue)
            {
                Model = await _inventoryLocationService.Get(Id.Value);
                ValidateNameUnique();
            }

            if (initializeResult && Id is null)
            {
                var selectedWarehouse = initializeResult
                    ? await _warehouseService.Get(_initWarehouseId.Value)
                        .ConfigureAwait(false)
                    : null;
                if (selectedWarehouse is not null)
                {
                    // Only the id and name are copied, matching the NameDto shape that the
                    // Warehouse property and the search list use.
                    Model.Warehouse = new NameDto
                        { Id = selectedWarehouse.Id, Name = selectedWarehouse.Name };
                }
            }

            return initializeResult;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The server check runs before anything is stored, so a taken name returns false and
            // nothing is saved.
            var serverError = await ExecuteServerValidation(window);
            if (serverError)
            {
                return false;
            }

            if (await base.Save(window))
            {
                // Id was set during the save. Copying it gives the broadcast model its stored id,
                // so a new location saved as 42 is sent with Model.Id 42.
                Model.Id = Id;
                // This is sent after every successful save, including edits of existing locations,
                // and the list refreshes on it.
                Messenger.Send(EventMessageTypes.AddedNewModel, Model);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the location; the stored id becomes Id, which Save copies onto the model.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            // Only the Id of the returned object is kept. Model itself is not replaced.
            Id = (await _inventoryLocationService.Save(Model)).Id;

            return true;
        }

        /// <summary>
        /// Asks the server for name uniqueness and reports true when the name is taken, so the save
        /// stops; an empty name is left to the required rule.
        /// </summary>
        private async Task<bool> ExecuteServerValidation(BaseChildControl window)
        {
            // An empty name counts as unique, so only RequiredRule reports the problem.
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
                return false;
            }

            // Id is null for a new location.
            IsNameUnique = await _inventoryLocationService.NameUnique(Id, Warehouse.Id.Value, Name);
            return !IsNameUnique;
        }

        /// <summary>
        /// When the server answers, Name is validated again so the rule sees the new IsNameUnique,
        /// and the commands recheck whether they can run.
        /// </summary>
        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
                return;
            }

            IsNameUnique = await _inventoryLocationService.NameUnique(Id, Warehouse.Id.Value, Name);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var data = await _warehouseService.SearchByName(filter.GetNameFilter(), false);
            // A Skip of 0 is a fresh search and replaces the list. Any later page is appended.
            if (filter.Skip is 0)
            {
                Warehouses = new ObservableRangeCollection<NameDto>(data);
            }
            else
            {
                Warehouses.AddRange(data);
            }

            // Returns false when the page came back empty.
            return data.Any();
        }

        private async Task Print()
        {
            // The label uses the warehouse name as Store, which is null when no warehouse is set.
            var locationForReport = new LocationLabelDataSource()
            {
                Id = Model.Id,
                Store = Model.Warehouse?.Name,
                LocationName = Model.Name,
                LocationType = Model.LocationType,
            };

            await _labelPrintProvider.PrintLocationLabels(
                new List<LocationLabelDataSource>() { locationForReport });
        }

        private async void CheckCoreLocation()
        {
            // Asks the server whether this location may be marked as core in its warehouse. If it
            // may not, the user sees a message and the flag is cleared on the model, with a
            // notification so the view updates.
            var canBeSelected = await _inventoryLocationService.CanSetCoreLocation(Model.Id, Warehouse.Id.Value);

            if (canBeSelected is false)
            {
                _messageDialog.Show(Dictionary.m_OnlyOneLocationForTheStoreCouldBeChecked);
                Model.CoreLocation = false;
                RaisePropertyChanged(() => CoreLocation);
            }
        }
    }
}

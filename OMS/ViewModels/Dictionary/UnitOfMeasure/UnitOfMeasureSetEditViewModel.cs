/*
 * Edits a unit-of-measure set: its name, its type, its default unit, a list of measure rows and
 * one default-measure choice per business object type. Initialization either loads an existing set
 * by Id from UnitOfMeasureService or starts a new one with a single default measure and an order
 * row for each enum value. Measure rows and order rows are child view models resolved from the
 * container, and each holds this view model as its parent. After any change to the measure list,
 * ReloadOrderMeasures rebuilds what each order row can pick from. Save turns all of this into one
 * DTO and sends it; when the server returns an id, it drills down so editing continues on the
 * stored set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.Save;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Dictionary.UnitOfMeasure
{
    public class UnitOfMeasureSetEditViewModel : EditViewModel<UnitOfMeasureSetDto>
    {
        private readonly NavigationExplorer _navigationExplorer;

        private readonly UnitOfMeasureService _service;

        private readonly CommandExecutionManager _commandExecutionManager;

        /// <summary>
        /// Key under which CommandExecutionManager is asked whether saving may run; it evaluates to
        /// "SaveCommand".
        /// </summary>
        private string CommandTag => nameof(SaveCommand);

        private bool _isView;
        private bool _isNameUnique;
        private UnitOfMeasureTypeDto _type;
        private List<UnitOfMeasureTypeDto> _types;
        private UnitOfMeasureDto _defaultUnitOfMeasure;
        private List<UnitOfMeasureDto> _defaultUnitsOfMeasure;
        private ObservableCollection<UnitOfMeasureSetMeasureViewModel> _measures;
        private ObservableCollection<UnitOfMeasureSetOrderDefaultViewModel> _orderSettings;

        public UnitOfMeasureSetEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, UnitOfMeasureService service, NavigationExplorer navigationExplorer, CommandExecutionManager commandExecutionManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _service = service;
            // Starts true so the server-unique rule on Name passes until a server check says
            // otherwise.
            IsNameUnique = true;
            _navigationExplorer = navigationExplorer;
            _commandExecutionManager = commandExecutionManager;
        }

        /// <summary>
        /// Backs the paged type search; SearchTypes decides whether a page replaces or extends
        /// Types.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTypesCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchTypesCommand, SearchTypes);
            }
        }

        public DelegateCommand AddNewMeasureCommand
        {
            get
            {
                return GetCommand(() => AddNewMeasureCommand, AddNewMeasure);
            }
        }

        public bool IsView
        {
            get { return _isView; }
            set
            {
                Set(ref _isView, value);
            }
        }

        /// <summary>
        /// Rules run in the given Order: required first, then at most 50 characters, then the
        /// server uniqueness result held in IsNameUnique.
        /// </summary>
        [RequiredRule(Order = 0), StringLengthRule(50, Order = 1), ServerUniqueRule(IsUniqueProperty = nameof(IsNameUnique), Order = 2, ErrorMessage = "Name is not unique.")]
        public string Name
        {
            get { return Model.Name; }
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Every assignment starts an asynchronous server uniqueness check, including the
                // one InitializeInternal makes from InputParameter for a new set.
                ValidateName(value);
            }
        }

        public bool IsNameUnique
        {
            get { return _isNameUnique; }
            set
            {
                Set(ref _isNameUnique, value);
            }
        }

        [RequiredRule]
        public UnitOfMeasureTypeDto Type
        {
            get { return _type; }
            // SetProperty returns true only on a real change. The unit list for the new type is
            // then loaded fire-and-forget, so DefaultUnitsOfMeasure updates after the setter has
            // returned.
            set { if (SetProperty(() => Type, ref _type, value)) LoadDefaultUnitsOfMeasure().Forget(); }
        }

        public List<UnitOfMeasureTypeDto> Types
        {
            get { return _types; }
            set
            {
                Set(ref _types, value);
            }
        }

        public List<UnitOfMeasureDto> DefaultUnitsOfMeasure
        {
            get { return _defaultUnitsOfMeasure; }
            set
            {
                Set(ref _defaultUnitsOfMeasure, value);
            }
        }

        [RequiredRule]
        public UnitOfMeasureDto DefaultUnitOfMeasure
        {
            get { return _defaultUnitOfMeasure; }
            // A changed default unit resets every order row's choice through UpdateOrders.
            set { if (SetProperty(() => DefaultUnitOfMeasure, ref _defaultUnitOfMeasure, value)) UpdateOrders(); }
        }

        public ObservableCollection<UnitOfMeasureSetMeasureViewModel> Measures
        {
            get { return _measures; }
            set
            {
                Set(ref _measures, value);
            }
        }

        public ObservableCollection<UnitOfMeasureSetOrderDefaultViewModel> OrderSettings
        {
            get { return _orderSettings; }
            set
            {
                Set(ref _orderSettings, value);
            }
        }

        /// <summary>
        /// Order rows that point at the deleted measure are first moved to the default measure, so
        /// no row is left selecting a removed measure; First throws if no measure has IsDefault.
        /// The order rows' choice lists are then rebuilt and command states refreshed.
        /// </summary>
        public void DeleteMeasure(UnitOfMeasureSetMeasureViewModel measureForDelete)
        {
            foreach (var measure in OrderSettings.Where(x => x.SelectedMeasure == measureForDelete))
            {
                measure.SelectedMeasure = Measures.First(x => x.IsDefault);
            }

            Measures.Remove(measureForDelete);
            ReloadOrderMeasures();

            RaiseCanExecuteChanged();
        }

        protected override void InitViewParamsInternal()
        {
            // A null Id means a new set, and InitializeInternal branches on it.
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            if (Id != null)
            {
                Model = await _service.LoadSetById(Id.Value);
                // Writes the fields rather than the properties, so the Type and
                // DefaultUnitOfMeasure setters neither start a reload nor reset the loaded order
                // choices.
                _type = await _service.LoadTypeById(Model.UnitOfMeasureTypeId);
                DefaultUnitsOfMeasure = _type.UnitsOfMeasure.ToList();
                // First throws if the stored default id is not among the type's units.
                _defaultUnitOfMeasure = DefaultUnitsOfMeasure.First(x => x.Id == Model.DefaultUnitOfMeasureId);

                // Measures created by a custom setting or tied to an item are left out of the
                // editable list.
                List<UnitOfMeasureSetMeasureViewModel> measures = Model.Measures.Where(c => !c.CreatedByCustomSetting && !c.ItemId.HasValue)
                    .Select(x => { var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<UnitOfMeasureSetMeasureViewModel>(); viewModel.Model = x; viewModel.ParentViewModel = this; viewModel.Initialize(); return viewModel; }).ToList();
                Measures = new ObservableCollection<UnitOfMeasureSetMeasureViewModel>(measures);

                var orders = Model.OrderMeasures.Select(x =>
                {
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<UnitOfMeasureSetOrderDefaultViewModel>();
                    viewModel.Model = x;
                    viewModel.ParentViewModel = this;
                    // Matches the stored unit id against each measure's Model.Id. With no match
                    // the choice stays null, and ReloadOrderMeasures later fills in the default
                    // measure.
                    viewModel.SelectedMeasure = Measures.FirstOrDefault(c => x.UnitOfMeasureId == c.Model.Id);
                    return viewModel;
                }).ToList();
                OrderSettings = new ObservableCollection<UnitOfMeasureSetOrderDefaultViewModel>(orders);

                var isInUse = await _service.IsInUse(Id.Value);
                // A set that is already in use opens in view mode.
                IsView = isInUse;
            }
            else
            {
                if (ViewParams.HasValue<string>("InputParameter"))
                {
                    // Goes through the Name setter, so the uniqueness check runs for the passed-in
                    // name.
                    Name = ViewParams.Get<string>("InputParameter");
                }

                // A new set starts with one enabled measure marked as default, which order rows
                // fall back to.
                var emptyMeasure = CreateEmtpyDefaultMeasure();
                Measures = new ObservableCollection<UnitOfMeasureSetMeasureViewModel>{emptyMeasure};

                // Creates one order row per value of the business object type enum, each with no
                // chosen measure yet.
                var types = Enum.GetValues(typeof(UnitOfMeasureBusinessObjectType)).Cast<UnitOfMeasureBusinessObjectType>();
                var list = new List<UnitOfMeasureSetOrderDefaultViewModel>();
                foreach (var businessType in types)
                {
                    var dto = new UnitOfMeasureSetOrderDefaultDto
                    {
                        Type = businessType,
                    };
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<UnitOfMeasureSetOrderDefaultViewModel>();
                    viewModel.ParentViewModel = this;
                    viewModel.Model = dto;
                    list.Add(viewModel);
                }

                OrderSettings = new ObservableCollection<UnitOfMeasureSetOrderDefaultViewModel>(list);
            }

            // Runs on both paths so that each order row gets its choice list and a fallback
            // selection.
            ReloadOrderMeasures();

            return true;
        }

        /// <summary>
        /// A refresh rebuilds all state by running full initialization again.
        /// </summary>
        protected override Task RefreshDataInternal(bool externalRefresh = false) => Initialize();

        /// <summary>
        /// Each order row gets a fresh list holding only the enabled measures; for example,
        /// measures default, box (enabled) and pallet (disabled) give each row default and box. A
        /// row with no choice gets the default measure, but only once a default unit is set. A row
        /// that already has a choice keeps it, even if that measure is no longer in the list.
        /// </summary>
        public void ReloadOrderMeasures()
        {
            foreach (UnitOfMeasureSetOrderDefaultViewModel measure in OrderSettings)
            {
                measure.Measures = new ObservableCollection<UnitOfMeasureSetMeasureViewModel>(Measures.Where(c => c.IsEnabled));

                if (measure.SelectedMeasure == null)
                {
                    measure.SelectedMeasure = DefaultUnitOfMeasure != null ? measure.Measures.FirstOrDefault(x => x.IsDefault) : null;
                }
            }
        }

        /// <summary>
        /// Builds the starting measure for a new set: marked default and enabled, attached to this
        /// parent and initialized.
        /// </summary>
        private UnitOfMeasureSetMeasureViewModel CreateEmtpyDefaultMeasure()
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<UnitOfMeasureSetMeasureViewModel>();
            viewModel.Model = new UnitOfMeasureSetMeasureDto
            {
                IsDefault = true,
                IsEnabled = true
            };
            viewModel.ParentViewModel = this;
            viewModel.Initialize();
            return viewModel;
        }

        /// <summary>
        /// The default unit is chosen among the units of the type, loaded as an existing set's are.
        /// </summary>
        private async Task LoadDefaultUnitsOfMeasure()
        {
            // With no type, or a type without an id, the list becomes null.
            DefaultUnitsOfMeasure = _type?.Id is long typeId ? (await _service.LoadTypeById(typeId)).UnitsOfMeasure?.ToList() : null;
        }

        /// <summary>
        /// Skip 0 means a new search and replaces Types; any later page, such as Skip 20, is
        /// appended to the existing list. Returns true when the page had results and false for an
        /// empty page.
        /// </summary>
        private async Task<bool> SearchTypes(SearchFilterModel filter)
        {
            IList<UnitOfMeasureTypeDto> response = await _service.SearchTypesByNameAsync(filter.Search);

            if (filter.Skip == 0)
            {
                Types = new List<UnitOfMeasureTypeDto>(response);
            }
            else
            {
                Types.AddRange(response);
            }

            return response.Any();
        }

        /// <summary>
        /// Adds an enabled, non-default measure and refreshes the order rows' choices so the new
        /// measure can be picked at once.
        /// </summary>
        private void AddNewMeasure()
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<UnitOfMeasureSetMeasureViewModel>();
            viewModel.Model = new UnitOfMeasureSetMeasureDto();
            viewModel.Model.IsEnabled = true;
            viewModel.ParentViewModel = this;
            viewModel.Initialize();
            Measures.Add(viewModel);
            ReloadOrderMeasures();

            RaiseCanExecuteChanged();
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Saving is blocked while the command execution manager reports that the save command
            // cannot run.
            if (!_commandExecutionManager.CheckCommandCanExecute(CommandTag))
            {
                return false;
            }

            if (Measures is not null)
            {
                // Any measure row that fails its own validation blocks saving before the base
                // checks run.
                if (Measures.Any(x => x.Validate() != ValidationResult.Successful))
                {
                    return false;
                }
            }
            return base.CanSave(window);
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The default measure row is left out of Measures, so every measure sent has IsDefault
            // false. A missing coefficient is sent as 1 in all three coefficient fields. Each
            // order row sends its selected measure's Model.Id, so every row needs a selected
            // measure at this point.
            var dto = new UnitOfMeasureSetEditDto
            {
                Id = Model.Id,
                UnitOfMeasureTypeId = _type.Id,
                DefaultUnitOfMeasureId = DefaultUnitOfMeasure != null ? DefaultUnitOfMeasure.Id!.Value : null,
                DefaultUnitOfMeasureName = DefaultUnitOfMeasure != null ? DefaultUnitOfMeasure.Name : null,
                Name = Name,
                Measures = Measures.Where(x => !x.IsDefault).Select(x => new UnitOfMeasureSetMeasureSaveDto
                {
                    Id = x.Model.Id,
                    Name = x.Name,
                    Abbreviation = x.Abbreviation,
                    IsDefault = x.IsDefault,
                    IsEnabled = x.IsEnabled,
                    Coef = x.Coef ?? 1,
                    SaleCoef = x.Coef ?? 1,
                    InventoryCoef = x.Coef ?? 1
                }).ToList(),
                OrderMeasures = OrderSettings.Select(x => new UnitOfMeasureSetOrderDefaultDto
                {
                    Id = x.Model.Id,
                    Type = x.Model.Type,
                    UnitOfMeasureId = x.SelectedMeasure.Model.Id
                }).ToList()
            };

            long? responseId = await _service.SaveSetAsync(dto);
            // The hosting list is reloaded whether or not the save returned an id.
            NavigationManager.ReloadData(this);

            if (responseId != null)
            {
                // A returned id means success. The set keeps it, so a second Save updates it; the
                // grid selects the saved row, and edit screens linked to children of this set are
                // told to close.
                Model.Id = responseId;
                await InitGridAfterSave(responseId.Value);

                Messenger.Send(new MessageSetMainGridSelectedRow<long> { Id = responseId.Value });
                Messenger.Send(EventMessageTypes.UnitOfMeasureSetEditDialog, responseId.Value);
                Messenger.Send(new DeleteEditViewModelsLinkedToChildren(this, responseId.Value));

                return true;
            }
            else
            {
                // A null id counts as a failed save and leaves the set's state unchanged.
                return false;
            }
        }

        /// <summary>
        /// Goes on editing the stored set: the screen's Id becomes the id the server gave it.
        /// </summary>
        private Task InitGridAfterSave(long id)
        {
            return DrillDown(new KeyValuePair<string, object>("Id", id));
        }

        protected override void Cancel(BaseChildControl window)
        {
            // Closes the window without saving.
            _navigationExplorer.CloseWindow(window);
        }

        /// <summary>
        /// Puts every order row on the default measure, or on null when the default unit is
        /// cleared. Unlike ReloadOrderMeasures, this overrides choices already made.
        /// </summary>
        private void UpdateOrders()
        {
            foreach (var order in OrderSettings)
            {
                order.SelectedMeasure = DefaultUnitOfMeasure != null ? order.Measures.FirstOrDefault(x => x.IsDefault) : null;
            }
        }

        private async void CreateMeasures()
        {
            var units = await _service.LoadUnitsOfMesureOnDbSearch(new UnitOfMeasureDbSearchModel
            {
                MainUnitOfMeasure = Name
            });
        }

        /// <summary>
        /// IsNameUnique must be set before Validate reruns the Name rules, because the
        /// server-unique rule reads it.
        /// </summary>
        private async void ValidateName(string value)
        {
            IsNameUnique = await _service.NameUnique(Model.Id, value);
            Validate(() => Name);
        }
	}
}

/*
 * Lets the user spread a packing quantity across cases and returns the edited cases when the
 * dialog closes. InitViewParamsInternal reads the input model from the view params, and
 * InitializeInternal then wraps each input case in an item view model, so they must run in that
 * order. Assign sends the indexed cases and a From/To/Qty range to the allocation calculator and
 * writes the returned quantities back onto those items. Save closes the window with the item
 * models as its result. CanSave allows this only when every item validates and the total check
 * against InputModel.Qty passes.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;
using OMS.Shared.Common.Managers.ContainerAllocation.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Packing.CaseAllocation.Models;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Packing.CaseAllocation
{
    public class CaseAllocationViewModel : ValidationViewModel
    {
        #region Fields

        private readonly NavigationExplorer _navigationExplorer;
        private readonly IContainerAllocationCalculator _containerAllocationCalculator;
        private readonly IContainerAllocationValidator _containerAllocationValidator;
        /// <summary>
        /// _indexFrom, _indexTo and _qty hold the range input for Assign; all three must be set
        /// before AssignCommand is enabled.
        /// </summary>
        private int? _indexFrom;
        private int? _indexTo;
        private decimal? _qty;
        private CaseAllocationItemViewModel _selectedItem;

        #endregion Fields

        #region Constructors

        public CaseAllocationViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            NavigationExplorer navigationExplorer,
            IContainerAllocationCalculator containerAllocationCalculator,
            IContainerAllocationValidator containerAllocationValidator)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
            _containerAllocationCalculator = containerAllocationCalculator;
            _containerAllocationValidator = containerAllocationValidator;
        }

        #endregion Constructors

        #region Commands

        public DelegateCommand SaveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);
        public DelegateCommand AssignCommand => GetCommand(() => AssignCommand, Assign, CanAssign);

        private void Save(BaseChildControl window)
        {
            // Each item's Qty reads and writes its Model, so these models already carry the values
            // edited in the dialog and set by Assign.
            var cases = Items.Select(x => x.Model).ToList();

            _navigationExplorer.CloseWindow(window, new()
            {
                IsCancel = false,
                Result = cases
            });
        }

        private void Assign()
        {
            // Cases without an index cannot take part in a range, so only indexed items are sent
            // to the calculator and updated afterwards.
            var selectedCases = Items
                .Where(x => x.CaseIndex != null)
                .ToList();

            var containerAllocationItems = selectedCases
                .Select(x => new ContainerAllocationItemModel
                {
                    Index = x.CaseIndex.Value,
                    Qty = x.Qty
                })
                .ToList();

            var allocateModel = _containerAllocationCalculator.AssignRange(containerAllocationItems, new()
            {
                From = IndexFrom,
                To = IndexTo,
                Qty = Qty
            });

            // Results are paired with the selected items by position, which relies on the
            // calculator returning the items in the order they were given and at least as many of
            // them.
            for (var i = 0; i < selectedCases.Count; i++)
            {
                selectedCases[i].Qty = allocateModel[i].Qty;
            }

            // Clearing the range makes CanAssign false, so the next assignment needs fresh From,
            // To and Qty values.
            IndexFrom = null;
            IndexTo = null;
            Qty = null;
        }

        #endregion Commands

        #region Properties

        public CaseAllocationInputModel InputModel { get; set; }
        public int? IndexFrom
        {
            get => _indexFrom;
            set => SetProperty(() => IndexFrom, ref _indexFrom, value);
        }
        public int? IndexTo
        {
            get => _indexTo;
            set => SetProperty(() => IndexTo, ref _indexTo, value);
        }

        /// <summary>
        /// Together with HasErrors in CanAssign, a negative range quantity keeps AssignCommand
        /// disabled.
        /// </summary>
        [NotNegativeRule(Order = 0)]
        public decimal? Qty
        {
            get => _qty;
            set => SetProperty(() => Qty, ref _qty, value);
        }

        /// <summary>
        /// InputModel is read without a null check, so this needs the input model to have been
        /// supplied in the view params.
        /// </summary>
        public bool IsView => InputModel.IsView;
        public IList<CaseAllocationItemViewModel> Items { get; set; }
        public CaseAllocationItemViewModel SelectedItem => _selectedItem;

        #endregion Properties

        #region Protected Methods

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<CaseAllocationInputModel>("InputModel"))
            {
                InputModel = ViewParams.Get<CaseAllocationInputModel>("InputModel");
            }
        }

        protected override Task<bool> InitializeInternal()
        {
            // The base task is kept and returned unchanged. The items are built synchronously
            // right after the base call starts.
            var initialized = base.InitializeInternal();

            if (InputModel != null)
            {
                // Items stays null when no input model was supplied, which keeps CanSave false.
                Items = InputModel.Cases
                    .Select(x =>
                    {
                        // Each item is created through the dependency locator, gets the input case
                        // as its model and gets this dialog as its parent.
                        var vm = DependencyLocatorBase.Initialize<CaseAllocationItemViewModel>();
                        vm.Model = x;
                        vm.ParentViewModel = this;

                        return vm;
                    })
                    .ToList();
            }

            return initialized;
        }

        #endregion Protected Methods

        #region Private Methods

        private bool CanAssign()
        {
            // All three range values must be present and the dialog must have no validation
            // errors.
            return IndexFrom != null
                   && IndexTo != null
                   && Qty != null
                   && HasErrors == false;
        }

        private bool CanSave(BaseChildControl arg)
        {
            // Every item is validated again each time CanSave is evaluated. Any failing item, or a
            // missing Items list, blocks saving.
            if (Items == null
                || Items.Any(x => x.Validate() != ViewModels.Core.Validation.ValidationResult.Successful))
            {
                return false;
            }

            // Only the quantities go into the total check, so case indexes have no effect on
            // whether the total matches InputModel.Qty.
            var validationResult = _containerAllocationValidator.ValidateTotal(
                Items.Select(x => new ContainerAllocationItemModel
                {
                    Qty = x.Qty
                })
                .ToList(),
                InputModel.Qty);

            return validationResult.IsValid;
        }

        #endregion Private Methods
    }
}

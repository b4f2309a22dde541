/*
 * Wraps one case's allocation model for editing in the case allocation dialog. It exposes the case
 * quantity, with a minimum-value rule, and the read-only case index, both backed by Model. It also
 * keeps a weak link back to the owning dialog view model.
 */
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Packing.CaseAllocation.Models;

namespace OMS.ViewModels.Packing.CaseAllocation
{
    public class CaseAllocationItemViewModel : EditViewModel<CaseAllocationItemModel>
    {
        #region Fields

        /// <summary>
        /// Held through WeakReferenceEx, so ParentViewModel returns null until a parent has been
        /// assigned.
        /// </summary>
        private WeakReferenceEx<CaseAllocationViewModel> _parentViewModel;

        #endregion Fields

        #region Constructors

        public CaseAllocationItemViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion Constructors

        #region Properties

        public CaseAllocationViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        /// <summary>
        /// The rule's minimum of 0.001 makes a quantity of zero fail validation, so CanSave in the
        /// parent stays false until every case has a positive quantity.
        /// </summary>
        [NumericMinValueRule(MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
        public decimal? Qty
        {
            get => Model.Qty;
            set => SetProperty(() => Qty, () => Model.Qty, Model, value);
        }

        /// <summary>
        /// Read-only; Assign in the parent only redistributes quantities for items whose index is
        /// not null.
        /// </summary>
        public int? CaseIndex => Model.CaseIndex;

        #endregion Properties
    }
}

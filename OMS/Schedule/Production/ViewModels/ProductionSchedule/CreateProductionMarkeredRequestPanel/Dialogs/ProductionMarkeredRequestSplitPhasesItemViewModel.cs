/*
 * Wraps one phase row of the split dialog, exposing its phase number and quantity read-only from
 * the model and keeping a weak link to the owning dialog.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.ProductionRequest;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs
{
    public class ProductionMarkeredRequestSplitPhasesItemViewModel : EditViewModel<ProductionMarkeredRequestSplitPhasesItemModel>
    {
        #region Поля

        private WeakReferenceEx<EditViewModel> _parentViewModel;

        #endregion

        #region Конструкторы

        public ProductionMarkeredRequestSplitPhasesItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Свойства

        public EditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment wraps the value in a new weak reference, and the getter yields null
            // once the parent is gone.
            set => _parentViewModel = new WeakReferenceEx<EditViewModel>(value);
        }

        /// <summary>
        /// Both properties read Model on every access, so Model must be set before they are bound.
        /// </summary>
        public int PhaseNumber => Model.PhaseNumber;

        public decimal? Qty => Model.Qty;

        #endregion
    }
}

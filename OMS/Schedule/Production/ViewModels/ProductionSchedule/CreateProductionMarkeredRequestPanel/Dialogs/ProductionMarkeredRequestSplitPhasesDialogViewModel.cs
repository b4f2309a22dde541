/*
 * Dialog for splitting a request's quantity into phases, listing phase rows against Qty and
 * MarkerQty. Its properties are read-only views of private fields. Both commands end the dialog
 * with a null result, so Apply and Close give the caller the same value.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.ProductionRequest;
using OMS.View.Core.Controls.Dialog;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Dialogs
{
    public class ProductionMarkeredRequestSplitPhasesDialogViewModel : EditViewModel
    {
        #region Поля

        /// <summary>
        /// These values are exposed only through getters, which raise no change notification.
        /// </summary>
        private decimal? _qty;
        private decimal? _markerQty;
        private ObservableCollection<ProductionMarkeredRequestSplitPhasesItemViewModel> _items;

        #endregion

        #region Конструкторы

        public ProductionMarkeredRequestSplitPhasesDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Команды

        public DelegateCommand CloseDialogCommand
        {
            get
            {
                return GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);
            }
        }
        
        public DelegateCommand ApplyCommand
        {
            get
            {
                // Unlike the add-store dialog, Apply has no can-execute check here.
                return GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply);
            }
        }

        #endregion

        #region Свойства

        public decimal? Qty => _qty;

        public decimal? MarkerQty => _markerQty;
        
        /// <summary>
        /// Because this is an ObservableCollection, the view sees rows being added and removed, but
        /// replacing the field with a new instance is not announced.
        /// </summary>
        public ObservableCollection<ProductionMarkeredRequestSplitPhasesItemViewModel> Items => _items;

        #endregion

        #region Методы

        private void CloseDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        private void Apply(BaseDialogContent dialog)
        {
            // Sets null, the same result that CloseDialog sets.
            dialog?.DialogContainer.SetResult(null);
        }

        #endregion
    }
}

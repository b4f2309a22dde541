/*
 * Asks for a MoveType. Save closes the hosting dialog with SelectedType as the result, and cancel
 * closes it with null. When nothing was picked, both paths return null.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleMoveToSelectionDialogViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Stays null until a type is chosen.
        /// </summary>
        private MoveType? _selectedType;

        #endregion

        #region Constructor

        public PointOfSaleMoveToSelectionDialogViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams)
            : base(navigationManager, messenger, viewParams)
        {

        }

        #endregion Constructor

        #region Commands

        public DelegateCommand CancelDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public DelegateCommand SaveDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

        #endregion

        #region Invocation Methods

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // The selected type is returned as it is, null included. A null dialog is ignored.
            dialog?.DialogContainer.SetResult(SelectedType);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Raises a change notification so the view tracks the chosen type.
        /// </summary>
        public MoveType? SelectedType { get => _selectedType; set { _selectedType = value; RaisePropertyChanged(() => SelectedType); } }

        #endregion

    }
}

/*
 * Small dialog that asks for a lot number and closes its window, returning that number as the
 * result once it is non-empty.
 */
using MireDex.Client.Commands;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.Dialogs
{
    public class ProductionLineLotViewDialogViewModel : ValidationViewModel
    {
        private string _lotNumber;

        public ProductionLineLotViewDialogViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
        }

        public DelegateCommand SaveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);

        public string LotNumber { get => _lotNumber; set => SetProperty(() => LotNumber, ref _lotNumber, value); }

        private void Save(BaseChildControl window)
        {
            // IsCancel false marks the dialog as accepted, and the caller reads the entered lot
            // number from Result.
            NavigationManager.CloseWindow(window, new CloseParameter {IsCancel = false, Result = LotNumber});
        }

        private bool CanSave(BaseChildControl window)
        {
            // Save stays disabled while LotNumber is null or empty; a string of only spaces still
            // counts as entered.
            return !string.IsNullOrEmpty(LotNumber);
        }
    }
}

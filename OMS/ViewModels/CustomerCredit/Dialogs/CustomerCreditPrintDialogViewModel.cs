/*
 * Holds two flags for binding: whether inventory appears on the printout and whether the credit
 * can be printed. Save is enabled only while CanBePrinted is true. It stores nothing and closes
 * the window with a print template model carrying the inventory choice, so the opener reads the
 * chosen options from the close result.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Domain.Models.CustomerCredit;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CustomerCredit.Dialogs
{
    /// <summary>
    /// Print dialog of a customer credit: the user picks the print options and the dialog closes
    /// with them as its result.
    /// </summary>
    public class CustomerCreditPrintDialogViewModel : EditViewModel
    {
        private bool _inventoryVisibility;
        private bool _canBePrinted;

        public CustomerCreditPrintDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public bool InventoryVisibility
        {
            get => _inventoryVisibility;
            set
            {
                _inventoryVisibility = value;
                RaisePropertyChanged(() => InventoryVisibility);
            }
        }

        /// <summary>
        /// Print is offered only for a credit that can be printed.
        /// </summary>
        public bool CanBePrinted
        {
            get => _canBePrinted;
            set
            {
                _canBePrinted = value;
                RaisePropertyChanged(() => CanBePrinted);
            }
        }

        /// <summary>
        /// Only CanBePrinted decides; the base class checks are not consulted here.
        /// </summary>
        protected override bool CanSave(BaseChildControl window) => CanBePrinted;

        protected override Task<bool> Save(BaseChildControl window)
        {
            // Only InventoryVisibility goes into the result; CanBePrinted stays in the dialog.
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = new CustomerCreditPrintTemplateModel { InventoryVisibility = InventoryVisibility }
            });

            // Always reports success, since nothing is sent anywhere before closing.
            return Task.FromResult(true);
        }
    }
}

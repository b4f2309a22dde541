/*
 * Modal dialog that collects a tax id for one customer and saves it. The customer id comes from
 * the "Id" view parameter, and initialization fails without it. TaxId is required, and saving is
 * allowed only while validation passes. A save sends the id and tax id to CustomerService and then
 * closes the dialog with the entered tax id, while cancelling closes it with null.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Customer;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleCustomerTaxIdWarningDialogViewModel : EditViewModel
    {
        private readonly CustomerService _customerService;
        /// <summary>
        /// Holds the raw parameter between InitViewParamsInternal and InitializeInternal, which
        /// copies it into CustomerId.
        /// </summary>
        private long? _param;
        private long? _customerId;
        private string _taxId;

        public PointOfSaleCustomerTaxIdWarningDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerService customerService) : 
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
        }

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
        public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand(() => SaveDialogCommand,
            SaveDialog, CanSaveDialog);

        public long? CustomerId
        {
            get => _customerId;
            private set => _customerId = value;
        }

        /// <summary>
        /// Required, so CanSave, and therefore the save command, stays blocked while the field is
        /// empty.
        /// </summary>
        [RequiredRule]
        public string TaxId { get => _taxId; set => SetProperty(() => TaxId, ref _taxId, value); }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long?>("Id"))
                _param = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            if (!_param.HasValue)
            {
                // Returning false reports that initialization failed when no customer id was
                // passed.
                return false;
            }

            CustomerId = _param;
            return true;
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }
        
        private async Task<bool> SaveDialog(BaseDialogContent dialog)
        {
            // Checked again at run time, so an invalid save returns false without calling the
            // service.
            if (!CanSave(null))
                return false;
            
            // NameDto is reused here: Id carries the customer id and Name carries the tax id.
            await  _customerService.SaveCustomerTaxId(new NameDto { Id = CustomerId, Name = TaxId });
            // The dialog closes only after the save finishes, and it returns the tax id string
            // rather than a flag.
            dialog?.DialogContainer.SetResult(TaxId);
            
            return true;
        }

        private bool CanSaveDialog(BaseDialogContent dialog)
        {
            return CanSave(null);
        }
    }
}

using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services.ChartOfAccount;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Threading.Tasks;
using OMS.Models.Shared.Deposit;
using OMS.Remote.Services.Customer;
using OMS.Remote.Mappers;
using OMS.Shared.Common.DateRange;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Deposit
{
    /// <summary>
    /// The view model for bank deposit.
    /// </summary>
    public class DepositViewModel : EditViewModel<DepositDto>
    {
        #region Services

        private readonly DepositService _depositService;
        private readonly CustomerService _customerService;
        private readonly DepositMapper _depositMapper;

        /// <summary>
        /// MessageDialog Dependency is used to show a message box to the user.
        /// </summary>
        private readonly MessageDialog _messageDialog;

        #endregion

        #region Fields

        private long? _id;
        private long? _customerId;

        #endregion

        #region Commands

        /// <summary>
        /// Gets the delete command.
        /// </summary>
        public DelegateCommand DeleteCommand =>
            GetCommand<DelegateCommand, BaseChildControl>((() => DeleteCommand), Delete);

        #endregion


        #region Properties
        public string CustomerName { get; set; }
        #endregion

        public DepositViewModel(
            IValidationManager validationManager,
            DepositService depositService, CustomerService customerService,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            MessageDialog messageDialog, DepositMapper depositMapper) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _messageDialog = messageDialog;
            _depositService = depositService;
            _customerService= customerService;   
            _depositMapper = depositMapper;
        }

        /// <summary>
        /// Initializes the Edit View
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            // Id is set only when the navigation parameters carry one; without it, no deposit is
            // loaded in InitializeInternal and none can be deleted.
            if (ViewParams.HasValue<long>("Id"))
            {
                _id = ViewParams.Get<long>("Id");
                Id = _id;
            }      

            // CustomerId is read here but not used anywhere else in this view model.
            if (ViewParams.HasValue<long>("CustomerId"))
            {
                _customerId = ViewParams.Get<long>("CustomerId");
            }
        }
        /// <summary>
        /// Initializes the Edit Bank Deposit View Model.
        /// </summary>
        /// <returns>The flag indicates if the async command can be executed.</returns>
        protected override async Task<bool> InitializeInternal()
        {
            // Base initialization runs first, and its result is what this method returns, whether
            // or not a model was loaded.
            var result = await base.InitializeInternal();
            if (_id.HasValue)
            {
                // Replaces Model with the server copy of the deposit only when an Id was passed
                // in.
                Model = await _depositService.Get(_id.Value);
            }  

            return result;
        }

        /// <summary>
        /// Stores the deposit through its edit model, as the service takes it.
        /// </summary>
        protected override Task<bool> SaveModelAsync(BaseChildControl window)
        {
            return _depositService.Save(_depositMapper.MapModel(Model));
        }

        /// <summary>
        /// Deletes the current model.
        /// </summary>
        /// <param name="window">The parent window.</param>
        private async void Delete(BaseChildControl window)
        {
            if (await base.DeleteCommonCheck() && await _depositService.Delete(Id.Value))
            {
                // The window closes only when the shared delete check succeeds and the service
                // reports the deposit deleted; a null window is tolerated.
                window?.Close();
            }
        }
    }
}

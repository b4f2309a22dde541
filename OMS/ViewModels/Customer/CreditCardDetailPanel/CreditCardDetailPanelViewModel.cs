/*
 * Edits or displays one customer credit card in a detail panel, with each card property reading
 * from and writing to the current Model. InitData receives a CustomerCreditCardParamModel: an
 * existing card opens read-only and deletable, while a parameter with no card starts a new
 * editable model for the given customer. Save builds a display name, sends the model to
 * CustomerCreditCardService and, on success, passes the stored card back through the parameter's
 * UpdateAction before closing. Delete asks for confirmation and hands the card to the parameter's
 * DeleteAction without calling the service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.OrderAddress;
using OMS.Resources;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Payments;
using MireDex.Client.Utils;
using NLog;
using OMS.Remote.Services.Customer;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Customer.CreditCardDetailPanel
{
    public class CreditCardDetailPanelViewModel : DetailedPanelViewModel<CustomerCreditCardModel>, ICreditCardViewModel
    {
        private readonly CustomerCreditCardService _customerCreditCardService;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly ParseCreditCardManager _parseCreditCardManager;
        private bool _canDeleteCreditCard;
        private bool _isCardInfoReadonly;
        private IList<string> _months;
        private IList<string> _years;
        /// <summary>
        /// Kept from InitData so that Save and DeleteCreditCard can reach its UpdateAction and
        /// DeleteAction callbacks; it is null again after clearing.
        /// </summary>
        private CustomerCreditCardParamModel _customerCreditCardParamModel;

        private string _cvvMask;

        public CreditCardDetailPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
                                            NavigationManager navigationManager, Messenger messenger,
                                            CustomerCreditCardService creditCardService,
                                            ISendNotificationManager sendNotificationManager,
                                            ParseCreditCardManager parseCreditCardManager) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerCreditCardService = creditCardService;
            _sendNotificationManager = sendNotificationManager;
            _parseCreditCardManager = parseCreditCardManager;
        }

        #region Commands

        public DelegateCommand DeleteCreditCardCommand => GetCommand(() => DeleteCreditCardCommand, DeleteCreditCard);
        public DelegateCommand CopyAddressCommand => GetCommand(() => CopyAddressCommand, CopyAddress);

        #endregion

        #region Properties

        /// <summary>
        /// A null type is written to the model as the enum's default value, so the model never
        /// receives null.
        /// </summary>
        public CreditCardTypes? CreditCardType { get => Model?.CreditCardType; set => SetProperty(() => CreditCardType, () => Model.CreditCardType, Model, value.GetValueOrDefault()); }

        public IList<string> Months { get => _months; set => SetProperty(() => Months, ref _months, value); }

        public IList<string> Years { get => _years; set => SetProperty(() => Years, ref _years, value); }

        /// <summary>
        /// Gets or sets the card number.
        /// </summary>
        /// <value>The card number.</value>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
        [StringLengthRule(12, 300, Order = 1)]
        [ActionRule(Order = 2, Action = nameof(ValidateCreditCardNumber), ValidateNullValue = false, ErrorMessageCode = "v_notValidNumberVreditCard")]
        public string CreditCardNumber { get => Model?.CreditCardNumber; set => SetProperty(() => CreditCardNumber, () => Model.CreditCardNumber, Model, value); }

        /// <summary>
        /// Gets or sets the card month.
        /// </summary>
        /// <value>The card month.</value>
        [RequiredRule(Order = 0)]
        [StringLengthRule(2, Order = 1)]
        public string CreditCardMonth { get => Model?.CreditCardMonth; set => SetProperty(() => CreditCardMonth, () => Model.CreditCardMonth, Model, value); }

        /// <summary>
        /// Gets or sets the card year.
        /// </summary>
        /// <value>The card year.</value>
        [RequiredRule(Order = 0)]
        [StringLengthRule(4, Order = 1)]
        public string CreditCardYear { get => Model?.CreditCardYear; set => SetProperty(() => CreditCardYear, () => Model.CreditCardYear, Model, value); }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        /// <value>The full name.</value>
        [StringLengthRule(150, Order = 0)]
        public string NameOnCard { get => Model?.NameOnCard; set => SetProperty(() => NameOnCard, () => Model.NameOnCard, Model, value); }

        /// <summary>
        /// Gets or sets the CVV.
        /// </summary>
        /// <value>The CVV.</value>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
        [StringLengthRule(3, 4, Order = 1, IsDisableValidationProperty = nameof(IsCardInfoReadonly))]
        public string Cvv { get => Model?.Cvv; set => SetProperty(() => Cvv, () => Model.Cvv, Model, value); }
        /// <summary>
        /// Filled by InitData only for read-only cards. For those cards the required and length
        /// rules on Cvv are switched off through IsCardInfoReadonly.
        /// </summary>
        public string CvvMask { get => _cvvMask; set => SetProperty(() => CvvMask, ref _cvvMask, value); }

        public bool NotShareToChild => Model.NotShareToChild;

        /// <summary>
        /// These address properties are read-only here and checked only for length.
        /// </summary>
        [StringLengthRule(250, Order = 0)]
        public string Address => Model?.Address;

        [StringLengthRule(25, Order = 0)]
        public string PostalCode => Model?.PostalCode;

        [StringLengthRule(100)]
        public string State => Model.State;

        [StringLengthRule(100)]
        public string City => Model.City;

        [StringLengthRule(100)]
        public string Country => Model.Country;

        /// <summary>
        /// Set to true only when InitData opens an existing card.
        /// </summary>
        public bool CanDeleteCreditCard { get => _canDeleteCreditCard; set => SetProperty(() => CanDeleteCreditCard, ref _canDeleteCreditCard, value); }

        /// <summary>
        /// Besides locking the fields, this flag switches off the required rule on CreditCardNumber
        /// and both rules on Cvv.
        /// </summary>
        public bool IsCardInfoReadonly { get => _isCardInfoReadonly; set => SetProperty(() => IsCardInfoReadonly, ref _isCardInfoReadonly, value); }

        #endregion

        #region Methods

        protected override void ClearDataInternal()
        {
            // Dropping the parameter model also drops its callbacks, and a fresh empty Model gives
            // the bindings blank fields.
            _customerCreditCardParamModel = null;
            Model = new CustomerCreditCardModel();
            RaisePropertyChanged(null);
        }

        protected override void ClosePanel()
        {
            // Clearing first means a reopened panel does not start with the previous card or its
            // callbacks.
            ClearDataInternal();
            base.ClosePanel();
        }
        
        protected override Task InitData(object param)
        {
            // Reset first so that a card opened earlier does not leave this one read-only. The
            // branch below may set it again before validation.
            IsCardInfoReadonly = false;

            if (param is CustomerCreditCardParamModel customerCreditCardParamModel)
            {
                _customerCreditCardParamModel = customerCreditCardParamModel;
            }
            else
            {
                _customerCreditCardParamModel = null;
            }

            // An existing card is shown as it is, locked for editing and offered for deletion.
            if (_customerCreditCardParamModel.Model != null)
            {
                Model = _customerCreditCardParamModel.Model;
                CanDeleteCreditCard = true;
                IsCardInfoReadonly = true;
            }
            else if (CreditCardType == null || CreditCardType.Value == CreditCardTypes.None)
            {
                // No card and no type chosen yet: start a blank card tied to the parameter's
                // customer, and give the parameter a fresh empty model as well.
                Model = new CustomerCreditCardModel { CustomerId = _customerCreditCardParamModel.CustomerId };
                CreditCardType = CreditCardTypes.None;
                CanDeleteCreditCard = false;
                _customerCreditCardParamModel.Model = new CustomerCreditCardModel();
            }

            if (IsCardInfoReadonly)
            {
                // The mask is built from the stored CVV only for existing, read-only cards.
                CvvMask = Cvv.CreateCvvMasc();
            }

            // Runs after IsCardInfoReadonly has its final value, because that flag decides which
            // rules apply.
            Validate();

            // Model may have been replaced above, so all bound properties and command states are
            // refreshed.
            RaisePropertiesChanged();
            RaiseCanExecuteChanged();

            return Task.CompletedTask;
        }

        protected override Task<bool> InitializeInternal()
        {
            RaiseCanExecuteChanged();

            // D02 formatting gives two-digit months "01" to "12", which matches CreditCardMonth's
            // length of 2.
            Months = new ObservableRangeCollection<string>(Enumerable.Range(1, 12).Select(x => x.ToString("D02")));
            // Fifteen four-digit years starting at the current one, Y through Y+14, which matches
            // CreditCardYear's length of 4.
            Years = new ObservableRangeCollection<string>(Enumerable.Range(DateTime.Now.Year, 15).Select(x => x.ToString()));

            return base.InitializeInternal();
        }
        
        protected override async Task Save()
        {
            // The display name is set before the call, so the stored card carries it.
            var generatedDisplayName = GenerateDisplayName();
            
            Model.DisplayName = generatedDisplayName;
            var model = Model;
            var result = await _customerCreditCardService.Save(model);

            if (result != null && result.IsSuccess)
            {
                LogManager.GetCurrentClassLogger().Info("OMS.ViewModels.CustomerCreditCard.Save: save done");
                _sendNotificationManager.Info(Resources.Dictionary.m_SaveCreditCardDone);
                // The stored card keeps its new Id, so the customer's save does not send it again
                // as new.
                Model.Id = result.Result.Id;
                // UpdateAction receives the model after its new Id is set, and then the panel
                // closes and clears.
                _customerCreditCardParamModel?.UpdateAction?.Invoke(Model);
                ClosePanel();
            }
            else if (result != null)
            {
                // ErrorMessage is first looked up as a resource key in the current culture; when
                // no such resource exists, the raw text is shown.
                var errorMessage = Resources.Dictionary.ResourceManager.GetString(result.ErrorMessage,
                    Resources.Dictionary.Culture)
                    ?? result.ErrorMessage;
                _sendNotificationManager.Error(errorMessage);
            }
            else
            {
                // A null result is reported with the common server error text.
                _sendNotificationManager.Error(Resources.Dictionary.e_commonServerError);
            }
        }

        protected override bool CanSave()
        {
            if (base.CanSave())
            {
                // On top of the base checks, saving needs a type above None, which
                // GenerateDisplayName relies on when it reads the type's value.
                return CreditCardType != null && CreditCardType > CreditCardTypes.None;
            }
            return false;
        }

        private string GenerateDisplayName()
        {
            var brandName = AttributeHelper.GetDisplayName<CreditCardTypes>(CreditCardType!.Value);
            // Takes the last four characters: a number ending in 4242 gives "<brand> **4242". The
            // 12-character minimum length rule leaves enough characters whenever validation has
            // passed.
            var numbers = CreditCardNumber.Substring(CreditCardNumber.Length - 4, 4);
            return $"{brandName} **{numbers}";
        }
        
        /// <summary>
        /// Declared async void, so it runs as a command handler whose exceptions after the await
        /// reach no caller.
        /// </summary>
        private async void DeleteCreditCard()
        {
            if (await DependencyLocatorBase.Resolve<MessageDialog>().ShowYesNoQuestion(Resources.Dictionary.q_DeleteCreditCardQuestion))
            {
                // The removal itself is left to the parameter's DeleteAction; this panel only
                // confirms and closes.
                _customerCreditCardParamModel?.DeleteAction?.Invoke(Model);
                ClosePanel();
            }
        }

        private void CopyAddress()
        {
            // The card's Address is placed in the DTO's Address2.
            var clipboardAddressDto = new ClipboardAddressDto
            {
                Address2 = Address,
                City = City,
                State = State,
                Zip = PostalCode,
                Country = Country
            };

            // Stored under the DTO's type name as the clipboard format, so a reader has to ask for
            // that same format name.
            Clipboard.SetData(nameof(ClipboardAddressDto), clipboardAddressDto);
            _sendNotificationManager.Info(Resources.Dictionary.m_AddressCopied);
        }

        /// <summary>
        /// Third rule on CreditCardNumber, after the required and 12–300 length rules, and not run
        /// for a null number. A card type of None fails whatever the digits are.
        /// </summary>
        private bool ValidateCreditCardNumber()
        {
            if (CreditCardType == CreditCardTypes.None)
            {
                return false;
            }

            return CreditCardBrandDetector.IsValidNumber(CreditCardNumber);
        }
        #endregion
    }
}

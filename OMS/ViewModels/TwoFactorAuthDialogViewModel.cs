/*
 * Runs a dialog that sends a two-factor code to the user and checks what they type in.
 * InitViewParamsInternal takes the user and the chosen channel from ViewParams, and
 * InitializeInternal masks the user's contact details for display. Sending a code starts a
 * per-channel five-minute wait. A one-second timer counts it down, and that countdown drives the
 * resend button, the timer text and whether input is allowed. Save asks AuthService to verify the
 * code and, on success, hands the verified user to the owning dialog as its result.
 */
namespace OMS.ViewModels
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Timers;

    using MireDex.Client.Commands;
    using MireDex.Client.Utils;

    using OMS.Domain.Models.User;
    using OMS.Remote.Services;
    using OMS.Shared.Common.Enums;
    using OMS.View.Core.UserControls.Base;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Helpers;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using OMS.Utils.Helpers.Messenger;

    #endregion

    public class TwoFactorAuthDialogViewModel : EditViewModel
    {
        #region Fields

        private readonly AuthService _authService;
        private readonly MessageDialog _messageDialog;
        private readonly Timer _timer;
        private readonly TimeSpan _timerTickInterval;
        private readonly TimeSpan _defaultWaitInterval;

        private TwoFactorSecurityMethod _selectedMethod;
        private string _authCode;
        private CurrentUserModel _user;
        private bool _codeInvalid;
        private TimeSpan _phoneResetTime;
        private TimeSpan _emailResetTime;

        private bool _canInputCode;
        private bool _showCode;

        #endregion

        #region Constructors

        public TwoFactorAuthDialogViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            AuthService authService,
            MessageDialog messageDialog) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _authService = authService;
            _messageDialog = messageDialog;

            _timerTickInterval = TimeSpan.FromSeconds(1);
            _defaultWaitInterval = TimeSpan.FromMinutes(5);
            // The 1000 ms interval matches _timerTickInterval, because each Elapsed tick subtracts
            // exactly that much from the remaining waits.
            _timer = new Timer
            {
                Interval = 1000,
            };
            _timer.Elapsed += TimerOnElapsed;
        }
        #endregion

        #region Commands
        /// <summary>
        /// SendCode is guarded by CanSendCode, whereas ReSendCode has no guard and always calls
        /// SendCode.
        /// </summary>
        public SimpleAsyncDelegateCommand SendCodeCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SendCodeCommand, SendCode, CanSendCode);
        public SimpleAsyncDelegateCommand ReSendCodeCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ReSendCodeCommand, ReSendCode);

        #endregion

        #region Properties

        public TwoFactorSecurityMethod SelectedMethod => _selectedMethod;

        public bool EmailSent { get; set; }

        public bool PhoneSent { get; set; }

        public string MaskedPhone { get; set; }

        public string MaskedEmail { get; set; }

        [RequiredRule]
        [StringLengthRule(6, 6, ErrorMessage = "Code must be 6 symbols long")]
        public string AuthCode { get => _authCode; set => SetProperty(() => AuthCode, ref _authCode, value); }

        public bool CodeInvalid => _codeInvalid;
        
        public bool CodeSent => 
            (SelectedMethod == TwoFactorSecurityMethod.Phone && PhoneSent)
            || (SelectedMethod == TwoFactorSecurityMethod.Email && EmailSent);
        
        /// <summary>
        /// Shows the selected channel's remaining wait, for example "05:00" right after a send.
        /// </summary>
        public string VisibleTimeSpan =>
            SelectedMethod == TwoFactorSecurityMethod.Phone 
            ? _phoneResetTime.ToString("mm\\:ss") 
            : _emailResetTime.ToString("mm\\:ss");
        
        /// <summary>
        /// True once the selected channel's wait is under one second, which includes the state
        /// before any code has been sent.
        /// </summary>
        public bool CanReSendCode =>
            (_phoneResetTime < _timerTickInterval && SelectedMethod == TwoFactorSecurityMethod.Phone)
            || (_emailResetTime < _timerTickInterval && SelectedMethod == TwoFactorSecurityMethod.Email);

        public bool CanInputCode => _canInputCode;

        public bool ShowCode => _showCode;
        #endregion

        #region Protected Methods
        /// <summary>
        /// The masks depend on _user, which only InitViewParamsInternal sets. Without a user the
        /// masked fields stay unset.
        /// </summary>
        protected override Task<bool> InitializeInternal()
        {
            var result = base.InitializeInternal();

            if (_user != null)
            {
                MaskedEmail = MaskEmail(_user.Email);
                MaskedPhone = MaskPhone(_user.Phone);
            }

            return result;
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<CurrentUserModel>("InputModel"))
            {
                _user = ViewParams.Get<CurrentUserModel>("InputModel");
            }

            if (ViewParams.HasValue<TwoFactorSecurityMethod>("InputParameter"))
            {
                _selectedMethod = ViewParams.Get<TwoFactorSecurityMethod>("InputParameter");
            }
        }

        /// <summary>
        /// AuthService returns null for a wrong code. In that case the dialog shows an error and
        /// stays open. Otherwise the verified user becomes the result of the owning dialog.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            var verifiedUser = await _authService.CheckCode(_user.Id.Value, _authCode);

            if (verifiedUser == null)
            {
                ShowErrorMessage("Code is wrong");

                _codeInvalid = true;

                return false;
            }

            NavigationManager.FindOwnerDialogByViewModel(this).DialogContainer.SetResult(verifiedUser);

            return true;
        }
        
        /// <summary>
        /// A user is needed because Save reads its Id.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            return base.CanSave(window) && _user != null;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Only a successful send resets that channel's wait to five minutes, and only the phone
        /// channel turns ShowCode on. The timer is started either way, and input permission is then
        /// recomputed.
        /// </summary>
        private async Task SendCode()
        {
            if (SelectedMethod == TwoFactorSecurityMethod.Phone)
            {
                PhoneSent = await _authService.SendCode(_user.Id.Value, TwoFactorSecurityMethod.Phone);

                if (PhoneSent)
                {
                    _showCode = true;

                    _phoneResetTime = _defaultWaitInterval;
                }
            }
            else
            {
                EmailSent = await _authService.SendCode(_user.Id.Value, TwoFactorSecurityMethod.Email);

                if (EmailSent)
                {
                    _emailResetTime = _defaultWaitInterval;
                }
            }
            
            _timer.Start();
            CheckCanInputCode();
        }

        /// <summary>
        /// Blocks a send when there is no user, or while more than one second of the selected
        /// channel's wait remains after a successful send.
        /// </summary>
        private bool CanSendCode()
        {
            if (_user == null)
            {
                return false;
            }

            if (SelectedMethod == TwoFactorSecurityMethod.Email && EmailSent && _emailResetTime > _timerTickInterval)
            {
                return false;
            }

            if (SelectedMethod == TwoFactorSecurityMethod.Phone && PhoneSent && _phoneResetTime > _timerTickInterval)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each tick takes one second off both channels, whichever is selected. A wait never goes
        /// below zero, so five minutes reach zero after 300 ticks. After that, CanReSendCode turns
        /// true and code input is switched off.
        /// </summary>
        private void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            if (_phoneResetTime >= _timerTickInterval)
            {
                _phoneResetTime -= _timerTickInterval;
            }

            if (_emailResetTime >= _timerTickInterval)
            {
                _emailResetTime -= _timerTickInterval;
            }

            RaisePropertyChanged(() => VisibleTimeSpan);
            RaisePropertyChanged(() => CanReSendCode);

            CheckCanInputCode();
        }

        /// <summary>
        /// The dialog task is discarded, so the caller does not wait for the message to close.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            _ = _messageDialog.ShowErrorMessage(message);
        }

        private async Task ReSendCode()
        {
            await SendCode();
        }

        /// <summary>
        /// Keeps only the last four characters, so "0001234" becomes "*1234". Anything shorter than
        /// four characters gives null.
        /// </summary>
        private string MaskPhone(string phone)
        {
            if (string.IsNullOrEmpty(phone))
            {
                return null;
            }

            if (phone.Length < 4)
            {
                return null;
            }

            var lastFour = phone.Substring(phone.Length - 4, 4);

            return $"*{lastFour}";
        }

        private string MaskEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return null;
            }

            var mailComponents = email.Split('@');

            if (mailComponents.Length != 2)
            {
                return null;
            }

            return $"{mailComponents[0].First()}***{mailComponents[0].Last()}@{mailComponents[1]}";
        }

        /// <summary>
        /// Input is allowed only after a successful send on the selected channel and while its wait
        /// is above zero.
        /// </summary>
        private void CheckCanInputCode()
        {
            if (SelectedMethod == TwoFactorSecurityMethod.Phone)
            {
                _canInputCode = PhoneSent && (_phoneResetTime > TimeSpan.Zero);
            }
            else
            {
                _canInputCode = EmailSent && (_emailResetTime > TimeSpan.Zero);
            }
        }
        #endregion
    }
}

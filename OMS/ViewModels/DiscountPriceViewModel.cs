/*
 * Edits a discount on a price as a percent and an amount, and hands the outcome back to whoever
 * opened it. Starting values come from a DiscountPriceInitParam in ViewParams. Initialization then
 * uses company settings and the user's roles to pick defaults, to choose which validation rules
 * are active and to decide whether deletion is allowed. Typing a percent recomputes the amount
 * through IDiscountManager. Results leave by one of two paths: closing a child window through
 * NavigationExplorer, or setting the result of a dialog container. Each path has its own apply,
 * delete and cancel commands.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.Discount;
using OMS.Navigation;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.UserControls;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Base.Security;

namespace OMS.ViewModels
{
    public class DiscountPriceViewModel : EditViewModel
    {
        private readonly IDiscountManager _discountManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SecurityManager _securityManager;

        #region Constructors

        public DiscountPriceViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            IDiscountManager discountManager,
            CompanySettingsProvider companySettingsProvider,
            SecurityManager securityManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _discountManager = discountManager;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _securityManager = securityManager;
        }

        #endregion

        #region Commands

        public DelegateCommand ApplyPercentCommand => GetCommand<DelegateCommand, string>(() => ApplyPercentCommand, ApplyPercent);

        public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseChildControl>(() => ApplyCommand, Apply, CanApply);

        public DelegateCommand DeleteCommand => GetCommand<DelegateCommand, BaseChildControl>(() => DeleteCommand, Delete);

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

        public DelegateCommand DeleteSaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => DeleteSaveDialogCommand, DeleteSaveDialog);

        #endregion

        #region Public Properties

        /// <summary>
        /// An empty Amount counts as zero, so an original of 50 with a discount of 5 gives 45, and
        /// with no amount it gives 50.
        /// </summary>
        public decimal Total => _originalAmount - (Amount ?? 0);

        public bool IsView { get; set; }

        public bool CanDelete { get; set; }

        public List<decimal> DefaultPercents { get; set; }

        public bool IsEnableZeroValidation { get; set; }

        public bool IsEnabledMaxValueValidation { get; set; }

        public double MaxDiscount { get; set; }

        public bool RoundByRatePrecision { get; set; }

        public bool CanOpenVirtualKeyboard { get; set; }

        public bool IsPercentFieldFocused
        {
            get
            {
                return _isPercentFieldFocused;
            }

            set
            {
                _isPercentFieldFocused = value;
                RaisePropertyChanged(() => IsPercentFieldFocused);
            }
        }

        public bool ShowTotalZeroValidation
        {
            get
            {
                return _showTotalZeroValidation;
            }

            set
            {
                _showTotalZeroValidation = value;
                RaisePropertyChanged(() => ShowTotalZeroValidation);
            }
        }

        /// <summary>
        /// The rules run in Order. Percent is required, must be 0 to 100, must be non-zero while
        /// IsEnableZeroValidation is on, and must not exceed MaxDiscount while
        /// IsEnabledMaxValueValidation is on.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NumericRangeRule(
            MinValue = 0,
            MaxValue = 100,
            Order = 1,
            ErrorMessagePattern = "Percent should be in the range of {0} to {1}.")]
        [NotZeroQtyRule(IsEnableValidationProperty = nameof(IsEnableZeroValidation), Order = 2)]
        [NumericMaxValueRule(MaxValueProperty = nameof(MaxDiscount), IsEnableValidationProperty = nameof(IsEnabledMaxValueValidation), Order = 3)]
        public decimal? Percent
        {
            get
            {
                return _percent;
            }

            set
            {
                // The discount amount follows the typed percent of the original amount.
                if (SetProperty(() => Percent, ref _percent, value))
                {
                    // Runs only when the value actually changed, and clearing the percent clears
                    // the amount too. The calculation uses _originalAmount, so that field has to
                    // hold the price before a percent is typed.
                    Amount = value == null ? null : _discountManager.ApplyDiscount(new ApplyDiscountModel { OriginalAmount = _originalAmount, Rate = value, RoundByRatePrecision = RoundByRatePrecision }).DiscountAmount;
                }
            }
        }

        /// <summary>
        /// Amount has no range rule. It is only required and, when enabled, non-zero.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NotZeroQtyRule(IsEnableValidationProperty = nameof(IsEnableZeroValidation))]
        public decimal? Amount
        {
            get
            {
                return _amount;
            }

            // Setting Amount does not update Percent; only the percent drives the other value.
            set => SetProperty(() => Amount, ref _amount, value);
        }

        public bool DiscountTaxable
        {
            get
            {
                return _discountTaxable;
            }

            set
            {
                _discountTaxable = value;
                RaisePropertyChanged(() => DiscountTaxable);
            }
        }

        public BusinessObjectType BusinessObjectType
        {
            get
            {
                return _businessObjectType;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Writes the backing fields directly instead of using the Percent setter, so a stored rate
        /// does not recompute the discount amount that was passed in. Values missing from the param
        /// leave the fields at null or zero.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<DiscountPriceInitParam>("DiscountPriceInitParam"))
            {
                var param = ViewParams.Get<DiscountPriceInitParam>("DiscountPriceInitParam");

                if (param.Amount.HasValue)
                {
                    _originalAmount = param.Amount.Value;
                }

                if (param.DiscountAmount.HasValue)
                {
                    _amount = param.DiscountAmount.Value;
                }

                if (param.DiscountRate.HasValue)
                {
                    _percent = param.DiscountRate.Value;
                }

                _discountTaxable = param.DiscountTaxable;
                _businessObjectType = param.BusinessObjectType;
                RoundByRatePrecision = param.RoundByRatePrecision;
                IsView = param.IsView;
                CanDelete = param.CanDelete;
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            var companySettings = await _companySettingsProvider.Get();
            // The &= keeps deletion only if the caller allowed it and the user also holds
            // DeleteDiscount.
            CanDelete &= _securityManager.CurrentUser.Roles.Contains(UserRoles.DeleteDiscount);

            // Only when no rate was passed in does the taxable flag take the company default;
            // otherwise the flag from the param stays.
            if (_percent == null)
            {
                DiscountTaxable = companySettings.TaxableDiscountByDefault;
            }

            // Users with DeleteDiscount may enter zero, while others are blocked. The maximum
            // check applies only when the company sets a maximum and the user lacks
            // CreateDiscountExceed. MaxDiscount falls back to 0 when no maximum exists, but that
            // check is off in that case.
            IsEnableZeroValidation = !_securityManager.CurrentUser.Roles.Contains(UserRoles.DeleteDiscount);
            IsEnabledMaxValueValidation = (companySettings.MaximumDiscount != null) && !_securityManager.CurrentUser.Roles.Contains(UserRoles.CreateDiscountExceed);
            MaxDiscount = Convert.ToDouble(companySettings.MaximumDiscount ?? 0);

            CanOpenVirtualKeyboard = companySettings.SupportWindowsVirtualKeyboardOnPosKiosk;

            // Validating both now shows errors on the initial values before the user edits
            // anything.
            Validate(() => Percent);
            Validate(() => Amount);

            IsPercentFieldFocused = true;

            // A zero original amount sets ShowTotalZeroValidation so the view can show its
            // warning.
            if (_originalAmount == decimal.Zero)
            {
                ShowTotalZeroValidation = true;
            }
            return true;
        }

        /// <summary>
        /// IsCancel true tells the opener that no result is carried.
        /// </summary>
        protected override void Cancel(BaseChildControl window)
        {
            _navigationExplorer.CloseWindow(window, new CloseParameter { IsCancel = true });
        }

        /// <summary>
        /// The command parameter arrives as text and is parsed as a decimal. Assigning through
        /// Percent's setter means "10" sets the percent to 10 and recomputes Amount through the
        /// discount manager.
        /// </summary>
        private void ApplyPercent(string percent)
        {
            var percentAmount = Decimal.Parse(percent);
            Percent = percentAmount;
        }

        /// <summary>
        /// Besides having no validation errors, both values must be present and the percent must
        /// lie in 0 to 100, so Apply never runs with a null Percent.
        /// </summary>
        private bool CanApply(BaseChildControl window)
        {
            return Percent != null && Amount != null && Percent >= 0 && Percent <= 100 && !HasErrors;
        }

        private void Apply(BaseChildControl window)
        {
            // Recomputes from the current rate and amount instead of returning the fields as they
            // stand, so the result carries the rate and amount that the discount manager settles
            // on.
            var discount = _discountManager.ApplyDiscount(new ApplyDiscountModel { Rate = Percent, Amount = Amount ?? 0, RoundByRatePrecision = RoundByRatePrecision });

            var res = new CloseParameter
            {
                IsCancel = false,
                Result = new DiscountPriceResult
                {
                    DiscountAmount = discount.DiscountAmount,
                    DiscountRate = discount.DiscountRate,
                    DiscountTaxable = DiscountTaxable,
                },
            };

            _navigationExplorer.CloseWindow(window, res);
        }

        /// <summary>
        /// Only Delete is set on the result, so its amount and rate stay at their defaults.
        /// </summary>
        private void Delete(BaseChildControl window)
        {
            var res = new CloseParameter
            {
                IsCancel = false,
                Result = new DiscountPriceResult
                {
                    Delete = true,
                },
            };

            _navigationExplorer.CloseWindow(window, res);
        }

        /// <summary>
        /// A null dialog does nothing; otherwise the container receives a null result.
        /// </summary>
        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        /// <summary>
        /// Unlike CanApply, this checks only validation errors and relies on the Required rules to
        /// catch empty values.
        /// </summary>
        private bool CanSaveDialog(BaseDialogContent dialog)
        {
            return !HasErrors;
        }

        /// <summary>
        /// Performs the same calculation and builds the same result as Apply, but hands it to the
        /// dialog container instead of closing a window.
        /// </summary>
        private void SaveDialog(BaseDialogContent dialog)
        {
            var discount = _discountManager.ApplyDiscount(new ApplyDiscountModel { Rate = Percent, Amount = Amount ?? 0, RoundByRatePrecision = RoundByRatePrecision });
            dialog?.DialogContainer.SetResult(new DiscountPriceResult
            {
                DiscountAmount = discount.DiscountAmount,
                DiscountRate = discount.DiscountRate,
                DiscountTaxable = DiscountTaxable,
            });
        }

        private void DeleteSaveDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(new DiscountPriceResult { Delete = true });
        }
        #endregion

        #region Fields

        private decimal? _percent;
        private decimal? _amount;
        private decimal _originalAmount;
        private bool _discountTaxable;
        private BusinessObjectType _businessObjectType;
        private bool _isPercentFieldFocused;
        private bool _showTotalZeroValidation;

        #endregion
    }
}

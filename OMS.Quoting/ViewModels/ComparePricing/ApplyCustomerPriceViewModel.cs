/*
 * Collects a pricing choice for a dialog. The user picks whether to apply a margin or a markup and
 * enters the matching number. Apply hands the model back as the dialog result, and closing hands
 * back null. Each numeric field is required only while its price type is selected, so switching
 * the type revalidates both fields and refreshes which commands are enabled. Initialization calls
 * InitModel and selects markup before the base initialization runs.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.ComparePricing
{
    public class ApplyCustomerPriceViewModel : EditViewModel<ApplyCustomerPriceModel>
    {
        public ApplyCustomerPriceViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger) : base(validationManager,
            viewParams, navigationManager, messenger)
        {
        }

        #region Commands

        public DelegateCommand ApplyCommand =>
            GetCommand<BaseDialogContent>(() => ApplyCommand, Apply, CanApply);

        public DelegateCommand CloseDialogCommand => GetCommand<BaseDialogContent>(() => CloseDialogCommand,
            CloseDialog);

        public DelegateCommand ChangePriceTypeCommand => GetCommand<UseCustomerPriceType>(() => ChangePriceTypeCommand,
            x => PriceType = x);

        #endregion

        #region Properties

        public UseCustomerPriceType PriceType
        {
            get => Model.PriceType;
            set
            {
                // Revalidation runs only when the type really changed. Both fields are checked
                // because leaving one type switches off one rule and entering the other switches
                // another on.
                if(SetProperty(() => PriceType, () => Model.PriceType, Model, value))
                {
                    Validate(() => Margin);
                    Validate(() => Markup);
                    RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Drives the RequiredRule on Margin: while this is true, Margin is not required. For
        /// example, with ApplyMarkup selected this is true, so an empty Margin raises no error.
        /// </summary>
        public bool NotNeedMargin => (PriceType != UseCustomerPriceType.ApplyMargin);

        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedMargin))]
        public decimal? Margin
        {
            get => Model.Margin;
            set => SetProperty(() => Margin, () => Model.Margin, Model, value);
        }

        /// <summary>
        /// Same role for Markup: with ApplyMargin selected this is true, so an empty Markup is
        /// accepted.
        /// </summary>
        public bool NotNeedMarkup => (PriceType != UseCustomerPriceType.ApplyMarkup);

        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedMarkup))]
        public decimal? Markup
        {
            get => Model.Markup;
            set => SetProperty(() => Markup, () => Model.Markup, Model, value);
        }

        #endregion

        #region Initializers

        protected override Task<bool> InitializeInternal()
        {
            InitModel();
            // Setting the type through the property rather than the model lets the revalidation
            // and command refresh above run whenever the type changes.
            PriceType = UseCustomerPriceType.ApplyMarkup;
            return base.InitializeInternal();
        }

        #endregion

        // Commands Methods
        private void Apply(BaseDialogContent dialog)
        {
            // A null dialog makes Apply, like CloseDialog below, do nothing.
            dialog?.DialogContainer.SetResult(Model);
        }

        private bool CanApply(BaseDialogContent arg)
        {
            // Apply stays disabled while there are either unhandled errors or validation errors,
            // such as the selected type's number being empty.
            if(HasUnhandledErrors)
                return false;

            return !HasErrors;
        }

        private void CloseDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }
    }
}

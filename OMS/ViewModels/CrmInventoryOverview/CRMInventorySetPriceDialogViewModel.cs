/*
 * Dialog logic that asks for a percentage and returns it with a sign as the window result. Title,
 * description and whether to show sign symbols come from the "InputParameter" view parameter
 * during initialization. The user enters a magnitude that must be present and non-negative, and
 * two commands choose the sign. Save applies the sign and closes the window with the signed value.
 */
namespace OMS.ViewModels.CrmInventoryOverview
{
    using System.Threading.Tasks;

    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.Domain.Models.CrmInventoryOverview;
    using OMS.Navigation;
    using OMS.Utils.Helpers.Messenger;
    using OMS.View.Core.Models;
    using OMS.View.Core.UserControls.Base;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;

    public class CRMInventorySetPriceDialogViewModel : ValidationViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// These fields are set only in InitializeInternal and exposed read-only without change
        /// notification. They must therefore hold their values before the view reads them.
        /// </summary>
        private bool _showPositiveNegativeSymbols;
        private string _description;
        private string _title;
        private bool _isNegative;
        private decimal? _percent;

        public CRMInventorySetPriceDialogViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, NavigationExplorer navigationExplorer)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
        }

        public DelegateCommand SaveCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);

        /// <summary>
        /// Each command only flips _isNegative, and no property-changed notification is raised for
        /// IsNegative.
        /// </summary>
        public DelegateCommand NegativePercentageCommand => GetCommand(() => NegativePercentageCommand, () => _isNegative = true);

        public DelegateCommand PositivePercentageCommand => GetCommand(() => PositivePercentageCommand, () => _isNegative = false);

        public bool ShowPositiveNegativeSymbols => _showPositiveNegativeSymbols;

        public string Description => _description;

        public string Title => _title;

        public bool IsNegative => _isNegative;

        /// <summary>
        /// A null value fails the required rule and a negative value fails the non-negative rule.
        /// The sign is therefore never typed and always comes from the two commands.
        /// </summary>
        [RequiredRule]
        [NotNegativeRule("This filed can't be negative")]
        public decimal? Percent { get => _percent; set => SetProperty(() => Percent, ref _percent, value); }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Without this parameter the texts stay null and the sign symbols stay hidden.
            if (ViewParams.HasValue<CRMInventorySetPriceDialogModel>("InputParameter"))
            {
                var param = ViewParams.Get<CRMInventorySetPriceDialogModel>("InputParameter");

                _description = param.Description;
                _title = param.Title;
                _showPositiveNegativeSymbols = param.ShowPositiveNegativeSymbols;
            }

            return true;
        }

        private bool CanSave(BaseChildControl window)
        {
            // Saving is enabled only while validation reports no errors, so an empty or negative
            // Percent blocks it.
            return !HasErrors && !HasUnhandledErrors;
        }

        private void Save(BaseChildControl window)
        {
            // This guards against Save running without a value even though CanSave normally
            // prevents it.
            if (!Percent.HasValue)
            {
                return;
            }

            var newPercent = Percent.Value;

            if (IsNegative)
            {
                // For example, Percent 15 with the negative command chosen returns -15.
                newPercent *= -1;
            }

            // IsCancel false marks the close as confirmed, and Result carries the signed
            // percentage to the caller.
            _navigationExplorer.CloseWindow(window, new CloseParameter { IsCancel = false, Result = newPercent });
        }
    }
}

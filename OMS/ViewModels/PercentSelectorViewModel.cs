/*
 * Lets the user enter or pick a percentage and hands it back to the opener: Save closes the window
 * with the value as its result, and Cancel closes it marked as cancelled.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using System.Threading.Tasks;

namespace OMS.ViewModels
{
    public class PercentSelectorViewModel : EditViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;

        private decimal? _percent;

        public DelegateCommand ApplyPercentCommand => GetCommand<string>(ApplyPercent);

        /// <summary>
        /// Rules run in their Order: a value must be present, must lie between 0 and 100 inclusive,
        /// and must then pass the not-zero rule.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NumericRangeRule(MaxValue = 100, MinValue = 0, Order = 1,
            ErrorMessagePattern = @"Percent should be in the range of {0} to {1}.")]
        [NotZeroQtyRule(Order = 2)]
        public decimal? Percent
        {
            get => _percent;
            set => SetProperty(() => Percent, ref _percent, value);
        }

        public PercentSelectorViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
        }

        protected override void Cancel(BaseChildControl window)
        {
            _navigationExplorer.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = true });
        }


        protected override Task<bool> Save(BaseChildControl window)
        {
            // The result carries the decimal itself, not the nullable, so Percent must hold a
            // value here or Value throws.
            var result = new OMS.View.Core.Models.CloseParameter
            {
                IsCancel = false,
                Result = Percent.Value
            };

            _navigationExplorer.CloseWindow(window, result);
            return Task.FromResult(true);
        }

        private void ApplyPercent(string percent)
        {
            // The command parameter is a preset string such as "25", which gives 25; decimal.Parse
            // throws on text that is not a number in the current culture.
            var value = decimal.Parse(percent);

            Percent = value;
        }
    }
}

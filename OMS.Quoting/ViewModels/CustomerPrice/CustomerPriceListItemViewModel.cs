/*
 * Wraps one customer price item and keeps its rate and margin in step. Changing the margin
 * recomputes the rate from the item cost, and changing the rate recomputes the margin. The rate
 * lives only in this view model, while the margin is written to the model. Initialization derives
 * the starting rate from the model's cost and margin.
 */
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.CustomerPrice
{
    public class CustomerPriceListItemViewModel : EditViewModel<CustomerPriceItemModel>
    {
        private bool _isSelected;
        private decimal _rate;

        public CustomerPriceListItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams,
            navigationManager, messenger)
        {

        }

        /// <summary>
        /// Assigned by the editor when it builds the item and not read in this class.
        /// </summary>
        public CustomerPriceEditViewModel ParentViewModel { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(() => IsSelected, ref _isSelected, value);
        }

        public bool IsRequestedItem
        {
            get => Model.IsRequestedItem;
            set => SetProperty(() => IsRequestedItem, () => Model.IsRequestedItem, Model, value);
        }

        public string ItemName => Model.ItemName;
        public string Description => Model.Description;
        public long? VendorId => Model.VendorId;
        public string VendorName => Model.VendorName;
        public decimal ItemCost => Model.ItemCost;

        public decimal? Margin
        {
            get => Model.Margin;
            set
            {
                if(SetProperty(() => Margin, () => Model.Margin, Model, value))
                {
                    // Margin drives Rate: the rate is recomputed from the item cost and the new
                    // margin.
                    RecalculateRate();
                }
            }
        }

        public decimal Rate
        {
            get => _rate;
            set
            {
                if(SetProperty(() => Rate, ref _rate, value))
                {
                    RecalculateMargin();
                }
            }
        }

        public void RecalculateRate()
        {
            // Writes the field instead of the Rate property, so RecalculateMargin is not triggered
            // and the two setters do not call each other.
            _rate = CustomerPriceHelper.CalculateRateByMargin(Model.ItemCost, Model.Margin);
            RaisePropertyChanged(() => Rate);
        }

        public void RecalculateMargin()
        {
            // Stores the result of CalculateMarkup(rate, cost) as the margin. It writes the model
            // directly, so RecalculateRate does not run back.
            Model.Margin = CustomerPriceHelper.CalculateMarkup(Rate, Model.ItemCost);
            RaisePropertyChanged(() => Margin);
        }

        protected override Task<bool> InitializeInternal()
        {
            // The starting rate comes from the model's cost and margin. The editor may overwrite
            // it afterwards with a navigation or custom rate.
            RecalculateRate();
            return base.InitializeInternal();
        }

        public void DefaultMargin()
        {
            // Goes through the Margin setter, so the rate is recomputed whenever the default
            // differs from the current margin.
            Margin = Model.DefaultMargin;
        }
    }
}

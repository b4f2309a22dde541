/*
 * Edits one payment term. The term id arrives through ViewParams, and initialization fetches the
 * stored term from PaymentTermService before the base setup runs. Attribute rules check the name,
 * days and discount; the discount is required only once discount days are filled in. Saving stores
 * the term and then sends AddedNewModel, which PaymentTermListViewModel registers for and answers
 * by reloading its list.
 */
using OMS.Models.Shared.PaymentTerm;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using MireDex.Client.Utils;
using System.Collections.Generic;

namespace OMS.ViewModels.Dictionary.PaymentTerm
{
    public class PaymentTermEditViewModel : EditViewModel<PaymentTermDto>
    {
        /// <summary>
        /// Upper bound on Days while IsDrivenDate is set, exposed through MaxDays.
        /// </summary>
        private const int MaxDrivenDateDays = 31;

        private readonly PaymentTermService _service;

        public PaymentTermEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            PaymentTermService service,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _service = service;
        }

        [RequiredRule(Order = 0)]
        [StringLengthRule(50, Order = 1)]
        public string Name
        {
            get => Model.Name;
            set => SetProperty(() => Name, () => Model.Name, Model, value);
        }

        public bool IsDrivenDate
        {
            get => Model.IsDrivenDate;
            set
            {
                Model.IsDrivenDate = value;
                RaisePropertyChanged(() => IsDrivenDate);
            }
        }

        [RequiredRule(Order = 0)]
        public int? Days
        {
            get => Model.Days;
            set => SetProperty(() => Days, () => Model.Days, Model, value);
        }

        public int? GrasePeriodInDays
        {
            get => Model.GrasePeriodInDays;
            set
            {
                Model.GrasePeriodInDays = value;
                RaisePropertyChanged(() => GrasePeriodInDays);
            }
        }

        public int? DiscountDays
        {
            get => Model.DiscountDays;
            set
            {
                Model.DiscountDays = value;
                RaisePropertyChanged(() => DiscountDays);
            }
        }

        /// <summary>
        /// The required rule applies only while ValidateRequiredDiscount is true, that is, while
        /// DiscountDays has a value. The range rule bounds a value to 0 through 100, so 120 fails.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(ValidateRequiredDiscount))]
        [NumericRangeRule(MaxValue = 100, MinValue = 0, Order = 1, ErrorMessagePattern = "Percent should be in the range of {0} to {1}.")]
        public decimal? Discount
        {
            get => Model.Discount;
            set => SetProperty(() => Discount, () => Model.Discount, Model, value);
        }

        public bool ValidateRequiredDiscount => DiscountDays.HasValue;

        /// <summary>
        /// Bounds for a days value: a driven date allows 1 to 31, and any other term allows 0 up to
        /// int.MaxValue.
        /// </summary>
        public int MaxDays => IsDrivenDate ? MaxDrivenDateDays : int.MaxValue;

        public int MinDays => IsDrivenDate ? 1 : 0;

        protected override void InitViewParamsInternal()
        {
            // A null Id makes InitializeInternal skip loading from the service.
            Id = ViewParams.Get<long?>(nameof(Id));
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The term is loaded before base.InitializeInternal runs, so that step sees the
            // fetched term.
            if (Id.HasValue)
                Model = await _service.Get(Id.Value);

            return await base.InitializeInternal();
        }

        /// <summary>
        /// Stores the term, copies its new id onto the model and tells the payment term list.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            Model.Id = (await _service.Save(Model)).Id;
            // The new id is copied onto the model before the message is sent, so the receiving
            // list gets the stored term. That list's handler only triggers a refresh.
            Messenger.Send(EventMessageTypes.AddedNewModel, Model);

            return true;
        }

        private void UpdateDays()
        {
            if (Days < MinDays)
            {
                Days = MinDays;
            }
            else if (Days > MaxDays)
            {
                Days = MaxDays;
            }
            RaisePropertyChanged(null, false, true);
        }
    }
}

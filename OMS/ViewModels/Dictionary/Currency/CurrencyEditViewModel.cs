/*
 * Backs a form that adds or edits one currency through CurrencyService, with required Name, ISO
 * and Symbol fields that write straight through to Model. The Id is read only when the view
 * parameters carry it, and the stored record is loaded after base initialization. Save adds or
 * updates, reports progress, and on success sends CurrencyAdded with the model, which
 * CurrencyListViewModel listens for to refresh its list, then closes the window.
 */
namespace OMS.ViewModels.Dictionary.Currency
{
    using System.Threading.Tasks;
    using MireDex.Client.Utils;
    using OMS.Models.Shared.Dictionaries.Country;
    using OMS.Models.Shared.Dictionaries.Currency;
    using OMS.Remote.Services.Dictionaries;
    using OMS.Utils.Helpers.Messenger;
    using OMS.View.Core.UserControls.Base;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;

    public class CurrencyEditViewModel : EditViewModel<CurrencyDto>
    {
        private readonly CurrencyService _service;

        public CurrencyEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CurrencyService service) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _service = service;
        }

        [RequiredRule]
        public string Name
        {
            get => Model.Name;
            set => SetProperty(() => Name, () => Model.Name, Model, value);
        }

        [RequiredRule]
        [StringLengthRule(3)]
        public string ISO
        {
            get => Model.ISO;
            set => SetProperty(() => ISO, () => Model.ISO, Model, value);
        }

        [RequiredRule]
        public string Symbol
        {
            get => Model.Symbol;
            set => SetProperty(() => Symbol, () => Model.Symbol, Model, value);
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long?>("Id"))
            {
                // Without an Id parameter, Id keeps its current value and Save treats the form as
                // a new currency.
                Id = ViewParams.Get<long?>("Id");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            // Here the base runs first and Model is replaced afterward, the reverse of the country
            // form's order.
            if (Id.HasValue)
            {
                Model = await _service.Get(Id.Value);
            }

            return result;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            bool result = false;
            var statusMessage = new[]
            {
                "Saving item...",
                "Action executed successfully.",
                "Saving item error".Inject()
            };

            SetProgressMessage(statusMessage[0]);
            
            if (Id == null)
            {
                // The add runs on a pool thread, which blocks on the service task until it returns
                // the new id.
                var id = await Task<long>.Factory.StartNew(() => _service.Add(Model).Result);
                // Storing the new id switches this instance to edit mode, so a later Save updates
                // instead of adding again.
                Id = id;
                DrillDown(new KeyValuePair<string, object>("Id", id));
                result = true;
            }
            else
            {
                var model = await _service.Update(Id.Value, Model);
                // A null result from Update counts as failure; the old Model is kept and the error
                // message is shown.
                if (model != null)
                {
                    Model = model;
                    result = true;
                }
            }

            SetProgressMessage(result ? statusMessage[1] : statusMessage[2]);
            
            if (result)
            {
                // Sent after both add and update, so the currency list reloads in either case.
                Messenger.Send(EventMessageTypes.CurrencyAdded, Model);
                window.Close();
            }

            return result;
        }
    }
}

/*
 * Backs a form that creates or edits one country record through CountryService. The record id
 * comes from the view parameters, and when it is present the stored DTO is loaded before base
 * initialization; otherwise the form works on the base's model. Name, both country codes and the
 * read-only MyCountry flag read and write straight through to Model. Each Name change starts a
 * server-side uniqueness check whose outcome feeds the ServerUniqueRule on Name. Save adds or
 * updates, reports progress, and on success broadcasts the model and closes the window.
 */
namespace OMS.ViewModels.Dictionary.Country
{
    #region << Using >>
    
    using System.Threading.Tasks;
    using MireDex.Client.Utils;
    using OMS.Attributes;
    using OMS.Models.Shared.Dictionaries.Country;
    using OMS.Remote.Services.Dictionaries;
    using OMS.Utils.Helpers.Messenger;
    using OMS.View.Core.UserControls.Base;
    using OMS.ViewModels.Core.Attributes;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;

    #endregion

    public class CountryEditViewModel : EditViewModel<CountryDto>
    {
        private readonly CountryService _countryService;
        /// <summary>
        /// Backs IsNameUnique, which the ServerUniqueRule on Name reads by property name; only
        /// ValidateNameUnique sets it in this class.
        /// </summary>
        private bool _isNameUnique;

        #region << Constructors >>

        public CountryEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CountryService countryService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _countryService = countryService;
        }

        #endregion

        #region << Protected Methods >>

        protected override void InitViewParamsInternal()
        {
            // A missing or null Id keeps the view in create mode, and Save branches on this value.
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The record is fetched before the base initialization runs, so the base runs against
            // the loaded record rather than an empty one.
            if (Id.HasValue)
                Model = await _countryService.Get(Id.Value);

            bool result = await base.InitializeInternal();
            // Not awaited, because the method is async void: Name is revalidated only when the
            // service answers, which can be after this method has returned.
            ValidateNameUnique();

            return result;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            bool result = false;

            var statusMessage = new []
            {
                "Saving item...",
                "Action executed successfully.",
                "Saving item error".Inject()
            };
            
            SetProgressMessage(statusMessage[0]);
            
            if (Id == null)
            {
                // The add runs on a pool thread, which blocks on the service task until it
                // finishes; the returned id is then handed to DrillDown.
                var id = await Task.Factory.StartNew(() => _countryService.Add(Model).Result);
                DrillDown(new KeyValuePair<string, object>("Id", id));
                result = true;
            }
            else
            {
                var model = await _countryService.Update(Id.Value, Model);
                // A null result from Update counts as failure, so result stays false and the error
                // message is shown.
                if (model != null)
                {
                    Model = model;
                    result = true;
                }
            }

            SetProgressMessage(result ? statusMessage[1] : statusMessage[2]);
            
            // The window closes only on success, so a failed update stays open for correction; the
            // country list reloads on the message.
            if (result)
            {
                Messenger.Send(EventMessageTypes.Added, Model);
                window.Close();
            }

            return result;
        }

        #endregion

        #region << Public Properties >>

        public bool IsNameUnique { get => _isNameUnique; set => _isNameUnique = value; }

        #endregion

        #region DTO Properties

        [RequiredRule(Order = 0)]
		[ServerUniqueRule(ErrorMessage = "Name is not unique.", Order = 1, IsUniqueProperty = nameof(IsNameUnique))]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Uniqueness is rechecked after every assignment, so each edit of Name bound to
                // the view can start a service call.
                ValidateNameUnique();
            }
        }

        [RequiredRule(Order = 0)]
        [StringLengthRule(2, 2, Order = 2)]
        public string TwoLettersCountryCode
        {
            get => Model.TwoLettersCountryCode;
            set => SetProperty(() => TwoLettersCountryCode, () => Model.TwoLettersCountryCode, Model, value);
        }

        [RequiredRule(Order = 0)]
        [StringLengthRule(3, 3, Order = 2)]
        public string ThreeLettersCountryCode
        {
            get => Model.ThreeLettersCountryCode;
            set => SetProperty(() => ThreeLettersCountryCode, () => Model.ThreeLettersCountryCode, Model, value);
        }

        public bool MyCountry => Model.MyCountry;

        #endregion

        #region << Private Helpers >>

        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                // An empty name counts as unique, so only RequiredRule reports it rather than both
                // rules.
                IsNameUnique = true;
            }
            else
            {
                IsNameUnique = await _countryService.NameUnique(Id, Name);
            }

            // Validation and the command refresh run after the await, so the save command's state
            // follows the server's answer.
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        #endregion
    }
}

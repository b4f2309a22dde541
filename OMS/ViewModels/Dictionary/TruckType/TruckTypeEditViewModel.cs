/*
 * Edits one truck type name, loading an existing record when an Id is passed in view parameters.
 * Every Name change, initialization and save run an asynchronous server check. Its answer lands in
 * IsNameUnique, the property that the ServerUniqueRule on Name reads. Save validates, stores the
 * record through the service and broadcasts it with AddedTruckType before handing off to the base
 * save.
 */
using System.Runtime.CompilerServices;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using AsyncHelper = OMS.Shared.Common.Helpers.AsyncHelper;
using OMS.ViewModels.Core.Navigation;


namespace OMS.ViewModels.Dictionary.TruckType
{
	public class TruckTypeEditViewModel : EditViewModel<NameDto>
	{
		private readonly TruckTypeService _truckTypeService;
		private bool _isNameUnique;

		public TruckTypeEditViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams,
			TruckTypeService truckTypeService,NavigationManager navigationManager,Messenger messenger)
			: base(validationManager, viewParams,navigationManager,messenger)
		{
			_truckTypeService = truckTypeService;
		}

		public bool IsNameUnique
		{
			get => _isNameUnique;
			private set
			{
				_isNameUnique = value;
				RaisePropertyChanged(() => IsNameUnique);
			}
		}

		/// <summary>
		/// Rules run in Order: required first, then server uniqueness, then a limit of 50
		/// characters.
		/// </summary>
		[RequiredRule(Order = 0)]
		[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
		[StringLengthRule(50, Order = 2)]
		public string Name
		{
			get => Model.Name;
			set
			{
				SetProperty(() => Name, () => Model.Name, Model, value);
				ValidateNameUnique();
			}
		}

		protected override void InitViewParamsInternal()
		{
			Id = ViewParams.Get<long?>(nameof(Id));
		}
		protected override async Task<bool> InitializeInternal()
		{
			if (Id.HasValue)
				Model = await _truckTypeService.Get(Id.Value);

			var result = await base.InitializeInternal();
			// Checked after base initialization so the loaded name is the one validated.
			ValidateNameUnique();

			return result;
		}
		protected override async Task<bool> Save(BaseChildControl window)
		{
			ValidateNameUnique();
			// Pauses 100 ms before the full validation, which reads IsNameUnique as set by the
			// check just started.
			AsyncHelper.RunSync(async () => await Task.Delay(100));

			if (Validate() != ValidationResult.Successful)
				return false;

            // Save creates a model with a null Id and updates one with an Id; the returned Id is
            // written back to Model.Id.
            Model.Id = (await _truckTypeService.Save(Model)).Id;
            // The truck type list reloads when it receives this message.
            Messenger.Send(EventMessageTypes.AddedTruckType, Model);

			return await base.Save(window);
		}

        private async void ValidateNameUnique()
        {
            // An empty or null name skips the server call and counts as unique, so only the
            // required rule reports it.
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true; 
            }
            else
            {
                IsNameUnique = await _truckTypeService.NameUnique(Id, Name);
            }

            Validate(() => Name);
            // Updates command availability once the Name validation result is set.
            RaiseCanExecuteChanged();
        }
    }
}

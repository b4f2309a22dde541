/*
 * Edits a shipping zone: its name, an optional zip range and a read-only inactive flag. The Id
 * comes from ViewParams; when it is present, the zone is loaded before the base initialization and
 * name uniqueness is then checked. Each name change triggers another server uniqueness check,
 * whose result reaches the ServerUniqueRule through IsNameUnique. The zip fields are required only
 * together: once either one has text, both must be filled, and ZipCodeTo is also checked against
 * ZipCodeFrom.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.View.Core.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Dictionary.Zone
{
	public class ZoneEditViewModel : EditViewModel<ZoneDto>
	{
		private readonly ZoneService _zoneService;
		private bool _isNameUnique;
		private ShippingScheduleSettingsViewModel _settings;

		public ZoneEditViewModel(IValidationManager validationManager, ViewParams viewParams,
			NavigationManager navigationManager, Messenger messenger, ZoneService zoneService) : base(validationManager, viewParams, navigationManager,
			messenger)
		{
			_zoneService = zoneService;
		}

		/// <summary>
		/// Plain field-backed property without notification; the uniqueness rule reads it when
		/// Validate(() =&gt; Name) runs.
		/// </summary>
		public bool IsNameUnique { get => _isNameUnique; set => _isNameUnique = value; }

		/// <summary>
		/// The Order values put the required check first, server uniqueness second and the
		/// 255-character limit third.
		/// </summary>
		[RequiredRule(Order = 0)]
		[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique),
			ErrorMessage = "Name is not unique.")]
		[StringLengthRule(255, Order = 2)]
		public string Name
		{
			get => Model.Name;
			set
			{
				SetProperty(() => Name, () => Model.Name, Model, value);
				ValidateNameUnique();
			}
		}

		/// <summary>
		/// Example: ZipCodeFrom "10000" with an empty ZipCodeTo makes this true, so the required
		/// rule reports ZipCodeTo; when both are empty, neither required rule applies.
		/// </summary>
		public bool ZipRequired => !string.IsNullOrEmpty(ZipCodeFrom) ||
		                           !string.IsNullOrEmpty(ZipCodeTo);

		[RequiredRule(IsEnableValidationProperty = nameof(ZipRequired))]
		public string ZipCodeFrom
		{
			get => Model.ZipCodeFrom;
			set => SetProperty(() => ZipCodeFrom, () => Model.ZipCodeFrom, Model, value);
		}

		[RequiredRule(IsEnableValidationProperty = nameof(ZipRequired))]
		[MoreThanOrEqualsNumericRule(OppositeProperty = nameof(ZipCodeFrom))]
		public string ZipCodeTo
		{
			get => Model.ZipCodeTo;
			set => SetProperty(() => ZipCodeTo, () => Model.ZipCodeTo, Model, value);
		}

		public bool Inactive => Model.Inactive;

		public ShippingScheduleSettingsViewModel Settings => _settings;

		protected override void InitViewParamsInternal()
		{
			if (ViewParams.HasValue<long?>("Id"))
			{
				Id = ViewParams.Get<long?>("Id");
			}
		}

		protected override async Task<bool> InitializeInternal()
		{
			// Without an Id, nothing is loaded here.
			if (Id.HasValue)
				Model = await _zoneService.Get(Id.Value);

			await base.InitializeInternal();
			// Runs after the model is in place, so the check uses the loaded name and Model.Id.
			ValidateNameUnique();

			return true;
		}

		/// <summary>
		/// Stores the zone and copies its new id onto the model, which the window closes with.
		/// </summary>
		protected override async Task<bool> SaveModelAsync(BaseChildControl window)
		{
			Model.Id = (await _zoneService.Save(Model)).Id;

			return true;
		}

		/// <summary>
		/// An empty name counts as unique so that only the required rule reports it. The flag is
		/// set after the await completes, so it can lag behind the latest typed name; it then
		/// re-validates the name.
		/// </summary>
		private async void ValidateNameUnique()
		{
			if (string.IsNullOrEmpty(Name))
			{
				IsNameUnique = true;
			}
			else
			{
				// Model.Id is sent with the name; for a zone loaded for editing, it matches the Id
				// taken from ViewParams.
				IsNameUnique = await _zoneService.NameUnique(Model.Id, Name);
			}

			Validate(() => Name);
			RaiseCanExecuteChanged();
		}
	}
}

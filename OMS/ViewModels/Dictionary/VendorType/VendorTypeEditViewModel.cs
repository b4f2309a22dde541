using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Dictionary.VendorType
{
	/// <summary>
	/// Edit screen for one vendor type with a server-checked unique name of up to 50 characters.
	/// </summary>
	public class VendorTypeEditViewModel : EditViewModel<Models.Shared.Dictionaries.VendorType.VendorTypeDto>
	{
		private readonly VendorTypeService _service;
		private bool _isNameUnique;

		public VendorTypeEditViewModel(VendorTypeService service, IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(
			validationManager, viewParams, navigationManager, messenger)
		{
			_service = service;
		}

		public bool IsNameUnique { get => _isNameUnique; set => _isNameUnique = value; }

		[RequiredRule(Order = 0)]
		[ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique),
			ErrorMessage = "Name is not unique.")]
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

		public VendorClassType ClassType => Model.ClassType;

		public bool RestrictedVendor => Model.RestrictedVendor;

		public bool HideFromPurchasing => Model.HideFromPurchasing;

		/// <summary>
		/// Without an "Id" parameter, the screen edits a new vendor type.
		/// </summary>
		protected override void InitViewParamsInternal()
		{
			if (ViewParams.HasValue<long?>("Id"))
			{
				Id = ViewParams.Get<long?>("Id");
			}
		}

		protected override async Task<bool> InitializeInternal()
		{
			if (Id.HasValue)
				Model = await _service.Get(Id.Value);

			await base.InitializeInternal();
			ValidateNameUnique();

			return true;
		}

		/// <summary>
		/// Stores the vendor type, copies its new id onto the model and tells the vendor type list.
		/// </summary>
		protected override async Task<bool> SaveModelAsync(BaseChildControl window)
		{
			Model.Id = await _service.Save(Model);
			Messenger.Send(EventMessageTypes.AddedVendorType, Model);

			return true;
		}

		/// <summary>
		/// An empty name counts as unique so that only the required rule reports it; the current Id
		/// is passed to the server. The answer re-validates the name.
		/// </summary>
		private async void ValidateNameUnique()
		{
			if (string.IsNullOrEmpty(Name))
			{
				IsNameUnique = true;
			}
			else
			{
				IsNameUnique = await _service.NameUnique(Id, Name);
			}

			Validate(() => Name);
			RaiseCanExecuteChanged();
		}
	}
}

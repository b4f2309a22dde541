/*
 * Edits one work-order station: an Id from the view parameters loads the stored station, otherwise
 * Model is saved through Add. Name, Description and Shortcut read and write straight through to
 * Model, with validation rules declared as attributes. Whether the name is unique is asked of the
 * server and cached in IsNameUnique, which the unique rule reads. That check runs after
 * initialization, on every Name change and again just before saving, and a failed check stops the
 * save.
 */
using Microsoft.VisualStudio.Threading;
using System.Threading.Tasks;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Attributes;

namespace OMS.ViewModels.WorkOrder.WorkOrderStation
{
	public class WorkOrderStationEditViewModel : EditViewModel<WorkOrderStationDto>
	{
		private readonly WorkOrderStationService _service;

		/// <summary>
		/// Cached result of the last server uniqueness check; it is false until the first check
		/// finishes.
		/// </summary>
		private bool _isNameUnique;

		public WorkOrderStationEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, WorkOrderStationService service) :
			base(validationManager, viewParams, navigationManager, messenger)
		{
			_service = service;
		}

		public bool IsNameUnique
		{
			get => _isNameUnique;
			private set => _isNameUnique = value;
		}

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, null, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // The check is started without awaiting, so the setter returns before IsNameUnique
                // and the Name validation reflect the new value.
                ValidateNameUnique().Forget();
            }
        }

        [StringLengthRule(1000, null, Order = 0)]
        public string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

        public int? Index => Model.Index;

        [RequiredRule]
        [StringLengthRule(25, null, Order = 0)]
        public string Shortcut { get => Model.Shortcut; set => SetProperty(() => Shortcut, () => Model.Shortcut, Model, value); }


        protected override void InitViewParamsInternal()
		{
			// A missing Id marks a new station.
			Id = ViewParams.Get<long?>(nameof(Id));
		}

		protected override async Task<bool> InitializeInternal()
		{
			// With no Id, Model is left as it is and a later save goes through Add.
			if (Id.HasValue)
				Model = await _service.Get(Id.Value);

			await base.InitializeInternal();

			await ValidateNameUnique();

			return true;
		}

		/// <summary>Stores the station; the shared Save closes the window once it is stored.</summary>
		protected override async Task<bool> SaveModelAsync(BaseChildControl window)
		{
			// Checked again because the check started by the Name setter may still be running or
			// may be stale.
			await ValidateNameUnique();
			if (!IsNameUnique)
				return false;

			if (Id.HasValue)
				Model = await _service.Edit(Model);
			else
				Model = await _service.Add(Model);

			// Additions and edits are announced, which lets open station lists refresh.
			Messenger.Send(OMS.Utils.Helpers.Messenger.EventMessageTypes.AddedWorkOrderStation, Model.Id.Value);

			return true;
		}

		private async Task ValidateNameUnique()
		{
			// An empty name counts as unique without a server call, leaving emptiness to the
			// required rule.
			if (string.IsNullOrEmpty(Name))
			{
				IsNameUnique = true;
			}
			else
			{
				// Id is null for a new station.
				IsNameUnique = await _service.IsNameUnique(Id, Name);
			}

			// Name is revalidated so the unique rule sees the new flag, and command availability
			// is refreshed to match.
			Validate(() => Name);
			RaiseCanExecuteChanged();
		}
	}
}

/*
 * Wraps one production job item DTO for a list row, reading and writing its fields through
 * SetProperty so each change updates the model and raises a notification. Selection and status
 * changes go to the owning ProductionJobItemsViewModel, which recomputes its select-all state and
 * saves status changes through the service.
 */
using System.Linq.Expressions;
using OMS.Models.Schedule.Production;
using OMS.Models.Schedule.Production.Enums;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.Schedule.Production.ViewModels.Production.ProductionItems
{
    public class ProductionJobItemViewModel : NotificationObject<ProductionJobItemDto>, ISelectableItemViewModel
    {
        #region Fields

        private bool _selected;
        private WeakReferenceEx<ProductionJobItemsViewModel> _parentViewModel;

        #endregion

        #region Constructor

        public ProductionJobItemViewModel(ProductionJobItemDto model, ProductionJobItemsViewModel parentViewModel)
		{
			Model = model;
			ParentViewModel = parentViewModel;
		}

		#endregion

		#region Properties

		public ProductionJobItemsViewModel ParentViewModel
		{
			// The wrapper is read with ?., so a null wrapper gives a null parent instead of
			// throwing.
			get => _parentViewModel?.Target;
			set => _parentViewModel = new (value);
		}

		/// <summary>
		/// Setting through this property also makes the parent recompute SelectAll and the
		/// auto-receive command state; the interface setter below and SetSelected only update the
		/// flag and skip that callback.
		/// </summary>
		public bool Selected { get => _selected; set { SetSelected(value); ParentViewModel?.SelectionChanged(); } }
		bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelected(value); }

		public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string Name
        {
            get => Model.Name;
            set => SetProperty(() => Name, () => Model.Name, Model, value);
		}


		public long JobItemId
		{
			get => Model.JobItemId;
			set => SetProperty(() => JobItemId, () => Model.JobItemId, Model, value);
		}

		public string ItemName
		{
			get => Model.ItemName;
			set => SetProperty(() => ItemName, () => Model.ItemName, Model, value);
		}

		public InventoryAvailabilityType InventoryAvailability
		{
			get => Model.InventoryAvailability;
			set => SetProperty(() => InventoryAvailability, () => Model.InventoryAvailability, Model, value);
		}

		public decimal Qty
		{
			get => Model.Qty;
			set => SetProperty(() => Qty, () => Model.Qty, Model, value);
		}

		public ProductionJobItemStatus Status
		{
			get => Model.Status;
			set
			{
				// The parent is called only when SetProperty reports a real change. It applies
				// this status to the other selected non-closed rows, saves them and reloads. The
				// returned task is not awaited, so the setter returns before the save finishes.
				if (SetProperty(() => Status, () => Model.Status, Model, value))
				{
					ParentViewModel.ChangeItemStatuses(this);
				}
			}
		}

		#endregion

		#region Public methods

		public void SetSelected(bool isSelected)
		{
			_selected = isSelected;
			RaisePropertyChanged(() => Selected);
		}

        #endregion
	}
}

/*
 * Wraps a DimensionListDto as one read-only row of the dimension list. Only Id can be written, and
 * it goes back into Model. Selection is stored locally, and outside code changes it through
 * SetSelection or the interface setter. The owning DimensionListViewModel is held weakly.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Dictionary.Dimension
{
    public class DimensionListItemViewModel : NotificationObject<DimensionListDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private bool _selected;

        private WeakReferenceEx<DimensionListViewModel> _parentViewModel;

        public DimensionListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<DimensionListViewModel>(value);
        }

        /// <summary>
        /// Read-only on the class itself, so callers that only have the interface reach
        /// SetSelection through the explicit setter at the end.
        /// </summary>
        public bool Selected => _selected;

        public long? Id
        {
            get => Model.Id;
            // Writes into Model.Id through SetProperty.
            set => this.SetProperty(() => Id, () => Model.Id, Model, value, false);
        }

        public string Name => Model.Name;

        public string ShortName => Model.ShortName;

        public long? TypeId => Model.TypeId;

        public string Type => Model.Type;

        public bool IsInUse => Model.IsInUse;

        public long? UnitOfMeasureSetId => Model.UnitOfMeasureSetId;

        public string UnitOfMeasureSetName => Model.UnitOfMeasureSetName;

        public string Values => Model.Values;

        public bool Inactive => Model.Inactive;

        /// <summary>
        /// Stores the flag and raises Selected by name, since there is no public setter to do it.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(nameof(Selected), false);
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}

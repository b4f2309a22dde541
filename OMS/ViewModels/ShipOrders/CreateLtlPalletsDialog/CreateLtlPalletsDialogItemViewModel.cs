/*
 * Edits one pallet row of the LTL pallets dialog, wrapping a ShipOrderPackingItemDto. Weight and
 * dimensions read and write straight through to the model under a non-negative rule, and the row's
 * label comes from its freight packing or its index. Deleting is handed to the parent dialog, so
 * ParentViewModel must be assigned before DeleteCommand runs.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Packing;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.Quoting.Models;

namespace OMS.ViewModels.ShipOrders.CreateLtlPalletsDialog
{
    public class CreateLtlPalletsDialogItemViewModel : EditViewModel<ShipOrderPackingItemDto>
    {

        #region Private Members

        /// <summary>
        /// Held weakly so the row does not keep the dialog alive; ParentViewModel returns null if
        /// nothing was assigned or the dialog was collected.
        /// </summary>
        private WeakReferenceEx<CreateLtlPalletsDialogViewModel> _parentViewModel;

        private int _index;

        #endregion


        #region Constructor

        public CreateLtlPalletsDialogItemViewModel(
                 IValidationManager validationManager,
                 ViewParams viewParams,
                 NavigationManager navigationManager,
                 Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion


        #region Commands

        public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, Delete);

        #endregion


        #region Public Members

        public CreateLtlPalletsDialogViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<CreateLtlPalletsDialogViewModel>(value); }
        }

        public string Name
        {
            get
            {
                // A non-LTL row whose packing is named "Box" shows "Box"; an LTL row, a missing
                // name or "Ltl Pallet" falls back, so Index 3 shows "Pallet 3".
                if (!Model.LtlPackage && FreightPacking?.Name != null && FreightPacking?.Name != "Ltl Pallet")
                {
                    return FreightPacking?.Name;
                }
                return $"Pallet {Index}";
            }
        }


        public int Index
        {
            get { return _index; }
            set => SetProperty(() => Index, ref _index, value);
        }



        public FreightPackingDto FreightPacking { get; set; }

        [NotNegativeRule]
        public decimal? Weight { get => Model.Weight; set => SetProperty(() => Weight, () => Model.Weight, Model, value); }
        [NotNegativeRule]
        public decimal? Width { get => Model.Width; set => SetProperty(() => Width, () => Model.Width, Model, value); }

        [NotNegativeRule]
        public decimal? Height { get => Model.Height; set => SetProperty(() => Height, () => Model.Height, Model, value); }

        [NotNegativeRule]
        public decimal? Length { get => Model.Length; set => SetProperty(() => Length, () => Model.Length, Model, value); }



        #endregion


        #region Private Methods

        private void Delete()
        {
            // Passes this row to the parent dialog to remove.
            ParentViewModel.DeletePallet(this);
        }


        #endregion

    }

}

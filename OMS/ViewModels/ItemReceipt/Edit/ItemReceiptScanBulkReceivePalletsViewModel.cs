/*
 * Keeps the case and pallet quantities for bulk receiving in step with each other. When the user
 * sets units per case or case count, ICartonCaseManager recomputes the other values from that
 * input, the parent's scanned quantity and the selected item, and then Roundup normalises them
 * before the view is notified. Pallets made in the bulk-create dialog collect in Pallets, and
 * PalletsToCreate tracks how many of the calculated pallet count are still missing. The parent
 * scan view model must be set before any setter or command runs, because each of them dereferences
 * it.
 */
using System;
using System.Linq;
using MireDex.Client.Commands;
using OMS.Domain.Models.Pallet;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public class ItemReceiptScanBulkReceivePalletsViewModel : BaseViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICartonCaseManager _cartonCaseManager;

        private decimal? _qtyCasePack;
        private decimal? _casePack;
        private decimal? _qtyPerPallet;
        private decimal? _casePerPallet;
        private decimal? _palletsQty;
        private ObservableRangeCollection<PalletListModel> _pallets;
        /// <summary>
        /// Held weakly so this child does not keep the parent scan view model alive;
        /// ParentViewModel returns null if it was never set or has been collected.
        /// </summary>
        private WeakReferenceEx<ItemReceiptScanViewModel> _parentViewModel;
        private string _errorMessage;
        /// <summary>
        /// Computed as ceiling(PalletsQty − Pallets.Count); for example, 4.2 pallets with 2 already
        /// created gives ceiling(2.2) = 3.
        /// </summary>
        private int _palletsToCreate;

        public ItemReceiptScanBulkReceivePalletsViewModel(NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams, NavigationExplorer navigationExplorer, ICartonCaseManager cartonCaseManager)
            : base(navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
            _cartonCaseManager = cartonCaseManager;
            _pallets = new ObservableRangeCollection<PalletListModel>();
        }

        /// <summary>
        /// Enabled only while the parent's BulkReceivePallets is true.
        /// </summary>
        public DelegateCommand CreatePalletCommand => GetCommand(() => CreatePalletCommand, CreatePalletAsync, () => ParentViewModel.BulkReceivePallets);

        public ItemReceiptScanViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemReceiptScanViewModel>(value);
        }

        public decimal? QtyCasePack => _qtyCasePack;

        public decimal? CasePack => _casePack;

        public decimal? QtyPerPallet => _qtyPerPallet;

        public decimal? CasePerPallet => _casePerPallet;

        public decimal? PalletsQty => _palletsQty;

        public int PalletsToCreate => _palletsToCreate;

        public string ErrorMessage => _errorMessage;

        public ObservableRangeCollection<PalletListModel> Pallets => _pallets;

        /// <summary>
        /// The model passed to the manager already holds the new units-per-case value together with
        /// the other current values. The manager returns case count, cases per pallet and pallet
        /// count, and the parent's DoNotRecalculateQtyAfterUnitPerCaseUpdated flag is passed
        /// through unchanged.
        /// </summary>
        public void SetQtyCasePack(decimal? qtyCasePack)
        {
            _qtyCasePack = qtyCasePack;
            RaisePropertyChanged(() => QtyCasePack, false, true);
            
            var result = _cartonCaseManager.CalculateByQtyCasePack(GetCartonCaseManagerModel(ParentViewModel.SelectedItem),
                ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
            _casePack = result.CasePack;
            _casePerPallet = result.CasePerPallet;
            _palletsQty = result.NumberOfPallets;

            CalculateQtyPerPallet();
            
            RaiseCases();
        }

        /// <summary>
        /// Works like SetQtyCasePack with case count as the input, so units per case is the value
        /// that comes back from the manager.
        /// </summary>
        public void SetCasePack(decimal? casePack)
        {
            _casePack = casePack;
            RaisePropertyChanged(() => CasePack, false, true);
            
            var result = _cartonCaseManager.CalculateByCasePack(GetCartonCaseManagerModel(ParentViewModel.SelectedItem),
                ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
            _qtyCasePack = result.QtyCasePack;
            _casePerPallet = result.CasePerPallet;
            _palletsQty = result.NumberOfPallets;
            
            CalculateQtyPerPallet();

            RaiseCases();
        }

        /// <summary>
        /// The pallet collection is replaced rather than cleared, and RaisePropertiesChanged then
        /// makes bindings pick up the new instance.
        /// </summary>
        public void Reset()
        {
            _qtyCasePack = null;
            _casePack = null;
            _qtyPerPallet = null;
            _casePerPallet = null;
            _palletsQty = null;
            _errorMessage = null;
            _palletsToCreate = 0;
            _pallets = new ObservableRangeCollection<PalletListModel>();
            
            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// When the dialog returns pallets, CreatePalletAsync sets PalletsQty to the number of
        /// pallets held, so PalletsToCreate becomes 0. A later SetQtyCasePack or SetCasePack
        /// recalculates it and can make it non-zero again.
        /// </summary>
        public bool IsValid()
        {
            return Pallets.Any() && PalletsToCreate == 0;
        }

        /// <summary>
        /// Passes warehouse, rounded-up pallet count and inventory location to the dialog through
        /// ViewParams; for example, PalletsQty 2.3 asks for 3. When PalletsQty is null or not
        /// positive, no count is written.
        /// </summary>
        private void CreatePalletAsync()
        {
            ViewParams["WarehouseId"] = ParentViewModel.SelectedItemReceipt?.WarehouseId;
            
            if (PalletsQty > 0)
            {
                ViewParams["PalletsCount"] = Convert.ToInt32(Math.Ceiling(PalletsQty.Value));
            }
            
            ViewParams["InventoryLocationId"] = ParentViewModel.InventoryLocation?.Id;
            var navigationResult = _navigationExplorer.ShowBulkCreatePalletDialog();
            // Only a list result changes state; any other dialog result leaves the pallets and
            // counts as they were.
            if (navigationResult.OutputResult is System.Collections.Generic.IList<PalletListModel> pallets)
            {
                Pallets.AddRange(pallets);
                _palletsQty = Pallets.Count;
                // Lets the parent re-evaluate its commands now that pallets exist.
                ParentViewModel.RaiseCanExecuteChanged();
                if (PalletsQty.HasValue)
                {
                    _palletsToCreate = Convert.ToInt32(Math.Ceiling(PalletsQty.Value - Pallets.Count));
                }
                RaisePropertyChanged(() => PalletsQty, false, true);
                RaisePropertyChanged(() => PalletsToCreate, false, true);
            }
        }

        private void CalculateQtyPerPallet()
        {
            // The result is null if either factor is null; for example, 12 units per case × 40
            // cases per pallet gives 480.
            _qtyPerPallet = (QtyCasePack * CasePerPallet) ?? (decimal?)null;
            RaisePropertyChanged(() => QtyPerPallet, false, true);
        }
        
        /// <summary>
        /// PalletsToCreate is computed from the pallet count before Roundup runs, so it reflects
        /// the manager's earlier result rather than the rounded one.
        /// </summary>
        private void RaiseCases(bool roundUp = true)
        {
            if (PalletsQty.HasValue)
            {
                _palletsToCreate = Convert.ToInt32(Math.Ceiling(PalletsQty.Value - Pallets.Count));
            }

            if (roundUp)
            {
                // No item is passed here, so UnitOfMeasure is null in the model Roundup receives.
                var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
                _qtyCasePack = result.QtyCasePack;
                _casePack = result.CasePack;
                _casePerPallet = result.CasePerPallet;
                _palletsQty = result.NumberOfPallets;
            }

            RaisePropertyChanged(() => QtyCasePack, false, true);
            RaisePropertyChanged(() => CasePack, false, true);
            RaisePropertyChanged(() => CasePerPallet, false, true);
            RaisePropertyChanged(() => PalletsQty, false, true);
        }

        /// <summary>
        /// Snapshots the current fields plus the parent's ScannedQty. The setters call it only
        /// after storing their new input, so that input is included.
        /// </summary>
        private CartonCaseManagerModel GetCartonCaseManagerModel(Models.Shared.Item.SellingItem.SellingItemModel item = null)
        {
            return new CartonCaseManagerModel
            {
                QtyCasePack = QtyCasePack,
                CasePack = CasePack,
                CasePerPallet = CasePerPallet,
                NumberOfPallets = PalletsQty,
                Qty = ParentViewModel.ScannedQty,
                UnitOfMeasure = item?.UnitOfMeasure
            };
        }
    }
}

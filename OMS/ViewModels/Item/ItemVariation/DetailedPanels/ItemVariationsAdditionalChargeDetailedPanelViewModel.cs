/*
 * Shows a list of additional charges in a detailed panel and writes edited costs back on save.
 * InitData wraps each incoming charge DTO in its own AdditionalChargeViewModel, seeded with the
 * DTO's cost. Save copies each row's Cost back into that row's DTO and then runs the base save.
 * CanSave blocks saving while any row has errors.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.ItemVariation.DetailedPanels.Models;

namespace OMS.ViewModels.Item.ItemVariation.DetailedPanels
{
    public class ItemVariationsAdditionalChargeDetailedPanelViewModel : DetailedPanelViewModel<ItemVariationsAdditionalChargeDetailedPanelModel>
    {

        private ObservableRangeCollection<AdditionalChargeViewModel> _charges;
        public ObservableRangeCollection<AdditionalChargeViewModel> Charges
        {
            get => _charges;
            set
            {
                _charges = value;
                RaisePropertyChanged(() => Charges);
            }
        }

        private AdditionalChargeViewModel _selectedCharge;
        public AdditionalChargeViewModel SelectedCharge
        {
            get => _selectedCharge;
            set
            {
                _selectedCharge = value;
                RaisePropertyChanged(() => SelectedCharge);
            }
        }

        public string DictionaryName => Model?.DictionaryName;

        public ItemVariationsAdditionalChargeDetailedPanelViewModel(IValidationManager validationManager,
            ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager,
            viewParams, navigationManager, messenger)
        {
        }

        protected override void InitData(ItemVariationsAdditionalChargeDetailedPanelModel param)
        {
            InitModel(param);

            // Each row is resolved through the locator and given its DTO, a copy of the DTO's cost
            // to edit, and this panel as parent. A null param.Charges would throw here.
            var charges = param.Charges.Select(x =>
            {
                var chargeVm = DependencyLocatorBase.Initialize<AdditionalChargeViewModel>();
                chargeVm.Model = x;
                chargeVm.Cost = x.Cost;
                chargeVm.ParentViewModel = this;
                return chargeVm;
            }).ToList();

            Charges = new ObservableRangeCollection<AdditionalChargeViewModel>(charges);
        }

        protected override void ClearDataInternal()
        {
            // Fields are reset directly, bypassing the setters, and the single
            // RaisePropertiesChanged call below notifies the view once.
            _charges = new ObservableRangeCollection<AdditionalChargeViewModel>();
            _selectedCharge = null;

            RaisePropertiesChanged();
        }

        protected override bool CanSave()
        {
            // A null list fails the check. An empty list passes, because All is true when there
            // are no elements.
            return base.CanSave() && Charges != null && Charges.All(x => !x.HasUnhandledErrors && !x.HasErrors);
        }

        protected override async Task Save()
        {
            // Edited costs are copied into the DTOs before base.Save runs. Without this step, the
            // edits would stay only in the row view models and the DTOs would keep their old
            // costs.
            foreach (var vm in Charges)
            {
                vm.Model.Cost = vm.Cost;
            }

            await base.Save();
        }
    }
}

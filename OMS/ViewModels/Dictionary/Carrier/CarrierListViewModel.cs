/*
 * Lists carriers through the base ListViewModel using CarrierService, filtered by a name and an
 * ActiveState that starts as Active. ApplySearchParams copies these two values into Filter, and
 * ClearFilter restores the starting values and reloads. Registering for AddedCarrier in
 * InitializeInternal lets a save in CarrierEditViewModel trigger a reload of the list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.Carrier
{
    public class CarrierListViewModel : ListViewModel<CarrierDto, CarrierFilter, CarrierDto>
    {
        private readonly NavigationExplorer _navigationExplorer;

        private string _name;
        private ActiveState _activeState;
        
        public CarrierListViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CarrierService carrierService,NavigationExplorer navigationExplorer) 
            : base(viewParams, carrierService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _activeState = ActiveState.Active;
        }

        public string Name { get => _name; set { _name = value; RaisePropertyChanged(); } }
        public ActiveState ActiveState { get => _activeState; set { _activeState = value; RaisePropertyChanged(); } }
        
        protected override Task<bool> InitializeInternal()
        {
            // Subscribes with this view model as the recipient, so each AddedCarrier message calls
            // AddedNewModel.
            Messenger.Register<CarrierDto>(EventMessageTypes.AddedCarrier, AddedNewModel, this);
            return base.InitializeInternal();
        }

        protected override IEnumerable<CarrierDto> MapSearchResultToItems(IEnumerable<CarrierDto> items)
        {
            return items;
        }
        
        protected void AddedNewModel(CarrierDto value)
        {
            // The payload is ignored and the whole list is fetched again; Forget lets the reload
            // run without being awaited.
            RefreshData().Forget();
        }
        
        protected override void ApplySearchParams()
        {
            // Base values go in first, then Name and ActiveState are written into Filter, so these
            // two always follow the bound fields.
            base.ApplySearchParams();
            Filter.Name = Name;
            Filter.ActiveState = ActiveState;
        }
        
        protected override Task ClearFilter()
        {
            Name = null;
            // Active matches the constructor default, so clearing returns the filter to how the
            // screen opened.
            ActiveState = ActiveState.Active;
            
            RefreshData().Forget();
            
            // Returns at once; the reload started above finishes on its own.
            return Task.CompletedTask;
        }
        
        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowCarrierEdit();
        }
    }
}

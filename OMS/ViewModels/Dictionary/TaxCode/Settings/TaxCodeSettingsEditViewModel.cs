/*
 * Hosts the order-level and item-level tax setting editors as two child view models of one edit
 * screen, loads both, and saves their models together through the tax code setting service. Each
 * child is given this view model as its parent in the constructor. Saving is allowed only when the
 * base check passes and both children report valid.
 */
using OMS.Domain.Models.Tax;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries.Taxes;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.TaxCode.Settings.ItemLevel;
using OMS.ViewModels.Dictionary.TaxCode.Settings.OrderLevel;

namespace OMS.ViewModels.Dictionary.TaxCode.Settings;

public class TaxCodeSettingsEditViewModel : EditViewModel
{
    private readonly TaxCodeSettingService _taxCodeSettingService;
    
    /// <summary>
    /// Starts on the order-level tab; nothing in this class changes it after construction.
    /// </summary>
    private TaxSettingTab _selectedTab = TaxSettingTab.OrderLevel;

    public TaxCodeSettingsEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, TaxCodeSettingService taxCodeSettingService, TaxSettingItemLevelEditViewModel itemLevel,
        TaxSettingOrderLevelEditViewModel orderLevel) : base(validationManager, viewParams, navigationManager, messenger)
     {
         _taxCodeSettingService = taxCodeSettingService;
         ItemLevel = itemLevel;
         // Children are wired to this parent here, before InitializeInternal runs their Initialize
         // calls.
         ItemLevel.ParentViewModel = this;
         OrderLevel = orderLevel;
         OrderLevel.ParentViewModel = this;
     }
    
    public TaxSettingItemLevelEditViewModel ItemLevel { get; }
    public TaxSettingOrderLevelEditViewModel OrderLevel { get; }
    
    public TaxSettingTab SelectedTab => _selectedTab;

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        
        // The busy state wraps both child loads, which run one after the other: order level first,
        // then item level.
        Wait();
        await OrderLevel.Initialize();
        await ItemLevel.Initialize();
        Wait(false);
        return true;
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        Wait();

        // Item-level and order-level models are combined into one list in a single save.
        await _taxCodeSettingService.SaveAsync(ItemLevel.Items.Select(x => x.Model).Concat(OrderLevel.Items.Select(x => x.Model)).ToList());
        
        Wait(false);

        // Returns true once the service call completes; validity is checked beforehand by CanSave,
        // not here.
        return true;
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Both children must be valid, so an error on either tab blocks saving the whole screen.
        return base.CanSave(window) && ItemLevel.IsValid && OrderLevel.IsValid;
            
        }
    
}

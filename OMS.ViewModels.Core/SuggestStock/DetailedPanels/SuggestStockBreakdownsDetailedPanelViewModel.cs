/*
 * Detail panel that holds a list of suggested purchase-order breakdowns for binding. The list is
 * filled from the parameter passed to InitData and set to null by ClearDataInternal.
 */
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Models.Shared.PurchaseOrder.Suggest;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.SuggestStock.DetailedPanels;

public class SuggestStockBreakdownsDetailedPanelViewModel : DetailedPanelViewModel<List<SuggestPurchaseOrderBreakdownDto>>
{
    private IList<SuggestPurchaseOrderBreakdownDto> _breakdowns;

    public SuggestStockBreakdownsDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    
    public IList<SuggestPurchaseOrderBreakdownDto> Breakdowns { get => _breakdowns; set => SetProperty(() => Breakdowns, ref _breakdowns, value); }
    
    protected override Task InitData(object param)
    {
        // Any other parameter type, including null, leaves Breakdowns as it was; nothing is
        // cleared here.
        if(param is IList<SuggestPurchaseOrderBreakdownDto> breakdownDtos)
            Breakdowns = breakdownDtos;
        
        return Task.CompletedTask;
    }
    protected override void ClearDataInternal()
    {
        // Set to null rather than an empty list, so bound views have no collection until the next
        // InitData.
        Breakdowns = null;
    }
}

/*
 * Dialog view model that hosts a shared tracking-info view model. It injects that child through
 * its constructor and sets itself as the child's parent. The child calls back into it to raise
 * change notifications, and the ship order ids come from the "Ids" view parameter.
 */
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Constants;

namespace OMS.ViewModels.EcommerceShippingSchedule.Dialogs;

public class ECommerceTrackingInfoDialogViewModel : EditViewModel, IEcommerceTrackingInfoParent
{
    private List<long> _shipOrderIds;

    public ECommerceTrackingInfoDialogViewModel(
        IValidationManager validationManager, 
        ViewParams viewParams, 
        NavigationManager navigationManager, 
        Messenger messenger,
        EcommerceTrackingInfoViewModel ecommerceTrackingInfoViewModel) : 
        base(validationManager, viewParams, navigationManager, messenger)
    {
        EcommerceTrackingInfo = ecommerceTrackingInfoViewModel;
        // Passes whatever _shipOrderIds holds when the constructor runs; the field is filled only
        // in InitViewParamsInternal.
        EcommerceTrackingInfo.ShipOrderIds = _shipOrderIds;
        EcommerceTrackingInfo.ParentViewModel = this;
        // The returned task is not awaited, so the constructor can finish before the child's
        // initialization does.
        EcommerceTrackingInfo.Initialize();
    }

    public EcommerceTrackingInfoViewModel EcommerceTrackingInfo { get; set; }


    public void Close()
    {
        // Closes the owning dialog with a null result, so the caller gets nothing back.
        NavigationManager.FindOwnerDialogByViewModel(this).DialogContainer.SetResult(null);
    }
        
    public void RaiseTrackingInfoChanged()
    {
        RaisePropertyChanged(() => EcommerceTrackingInfo);
    }

    public void RaiseItemsChanged()
    {
        // Notifies on the child itself, so bindings to its Packages refresh without replacing
        // EcommerceTrackingInfo.
        EcommerceTrackingInfo?.RaisePropertyChanged(nameof(EcommerceTrackingInfo.Packages));
    }

    protected override void InitViewParamsInternal()
    {
        // The field is left unchanged when the parameter is absent or is not a list of longs.
        if (ViewParams.HasValue<List<long>>("Ids"))
        {
            _shipOrderIds = ViewParams.Get<List<long>>("Ids");
        }
    }
}

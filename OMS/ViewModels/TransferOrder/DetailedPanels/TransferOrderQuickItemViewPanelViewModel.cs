/*
 * Read-only panel view model that shows one transfer order item, with every property reading
 * straight from Model and holding no state of its own. Values taken from Item use null-conditional
 * access, so a model whose Item or nested info is null gives null text and ids instead of
 * throwing.
 */
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.ViewModels.TransferOrder.DetailedPanels;

public class TransferOrderQuickItemViewPanelViewModel : EditViewModel<TransferOrderItemModel>
{
    #region Constructor

    public TransferOrderQuickItemViewPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion
    
    public long? Id => Model.Id;
    
    public string SKUNumber => Model.Item?.AdditionalInfo?.SKUNumber; 

    public string ItemName => Model.Item?.Name; 
    
    public long? ImageId => Model.Item?.ImageId;
    
    public string Description => Model.Item?.Description;
    
    public decimal? Qty => Model.Qty;
    
    public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;
    
    /// <summary>
    /// Falls back to false, so an item with no Item data is shown as an ordinary row rather than a
    /// header.
    /// </summary>
    public bool IsHeader => Model.Item?.IsHeader ?? false;
    
    public IList<NameDto> Pallets => Model.Pallets;
    
    public TransferOrderItemStatus Status => Model.Status;

    public TransferOrderItemReceiveStatus ReceiveStatus => Model.ReceiveStatus;

    public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

}

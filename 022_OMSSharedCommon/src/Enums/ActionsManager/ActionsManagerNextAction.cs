namespace OMS.Shared.Common.Enums.ActionsManager;

/// <summary>
/// Values are implicit from zero, with None as the default; append new actions to keep existing
/// numbers stable.
/// </summary>
public enum ActionsManagerNextAction
{
    None,
    CloseOrder,
    RefreshOrder,
    SaveOrder,
    SaveOrderAndReceiptOrder,
    SaveOrderAndReceiptDropShipModeOrder,
    CreateSaleOrder,
    SaveDraftOrder,
    ProcessOrder,
    ProcessOrderAndShip,
    Split,
    AssignPallet,
    SaveOrderAndRefresh,
    ProcessOrderAndShipAndReceive,
    SaveOrderAndShip,
    SaveOrderAndShipAndReceive,
    SaveOrderAndRefreshAndCreatePo,
    SaveOrderAndSplit,

    // Read by the code, not declared in the first commit: values continue after the highest.
    CloseManager = 18,
    ForClosedTransactionDelete = 19,
    ForStockWithActionManagerDelete = 20,
    TryClose = 21,
    Close = 22,
    CloseWindow = 23,
    DropShipReceipt = 24,
    Email = 25,
    NewItem = 26,
    Open = 27,
    PrintAndRecalculate = 28,
    QuickSave = 29,
    Recalculate = 30,
    Receipt = 31,
    Refresh = 32,
    Reload = 33,
    Save = 34,
    SaveAndClose = 35,
    SaveAndNew = 36,
    SaveAndSend = 37,
    SaveAndStay = 38,
}

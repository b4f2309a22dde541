/*
 * Sets which action a transfer header's default button runs, with display text in a Description
 * attribute.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum DefaultTransferHeaderButtonAction
{
    [Description("Save")]
    Save = 0,

    [Description("Save & Process")]
    SaveAndProcess = 1,

    [Description("Save & Ship")]
    SaveAndShip = 2,

    [Description("Transfer & Receive")]
    TransferAndReceive = 3,

    [Description("Add Lines")]
    AddLines = 4,
    /// <summary>
    /// None is 5, so the zero default selects Save, not None.
    /// </summary>
    [Description("None")]
    None = 5,
    [Description("Process Transfer")]
    ProcessTransfer = 6,
}

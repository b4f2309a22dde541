using System.Collections.Generic;
#nullable enable
namespace OMS.Server.ApiResponse.Shared.Models.ItemReceipt {
  public class SaveItemReceiptResponseModel {
    /// <summary>
    /// Null or empty means no bills were created by this save.
    /// </summary>
    public IList<long>? BillIds { get; set; }
    public IList<long>? TransferOrderIds { get; set; }
    public bool OpenBill { get; set; }
    public bool PromptPrintLabel { get; set; }
    public string? ErrorMessage { get; set; }
    /// <summary>
    /// When true, the client should ask the user to confirm using the ExtraReceipt title, message
    /// and label.
    /// </summary>
    public bool RequiresExtraReceiptConfirmation { get; set; }
    public string? ExtraReceiptTitle { get; set; }
    public string? ExtraReceiptMessage { get; set; }
    public string? ExtraReceiptConfirmLabel { get; set; }
    public IList<long>? DamageReplacementPoIds { get; set; }
    public bool RequiresReceiveDateConfirmation { get; set; }

    /// <summary>
    /// How a save ended.
    /// </summary>
    public enum SaveItemReceiptResponseState {
      Success,
      Failed
    }

    /// <summary>
    /// Set by the client from the reply: Failed when the server reported errors or an error
    /// message.
    /// </summary>
    public SaveItemReceiptResponseState State { get; set; }
  }
}

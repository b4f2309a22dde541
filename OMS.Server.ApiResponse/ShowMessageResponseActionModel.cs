/*
 * Action payload that holds only a message text.
 */
namespace OMS.Server.ApiResponse.Shared.Models;

public class ShowMessageResponseActionModel {
  public string Message { get; set; }
}

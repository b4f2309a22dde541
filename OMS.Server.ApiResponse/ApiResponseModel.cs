/*
 * Base reply with a success flag, message and keyed errors, plus a subclass that carries a typed
 * model.
 */
using System.Collections.Generic;
#nullable enable
namespace OMS.Server.ApiResponse.Shared.Models;

public class ApiResponseModel {
  private bool? _status;

  public bool Status {
    // A set value wins; otherwise success means Errors is null or empty, so one error entry gives
    // false.
    get => _status ?? Errors == null || Errors.Count == 0;
    set => _status = value;
  }

  public string? Message { get; set; }

  public Dictionary<string, string>? Errors { get; set; }
}

public class ApiResponseModel<TModel> : ApiResponseModel {
  public ApiResponseModel() {
  }

  public ApiResponseModel(TModel? model) {
    Model = model;
  }

  public TModel? Model { get; set; }
}

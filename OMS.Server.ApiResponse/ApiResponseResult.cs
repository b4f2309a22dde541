/*
 * Obsolete twin of the reply models, where the typed payload is named Result rather than Model.
 */
using System;
using System.Collections.Generic;
#nullable enable
namespace OMS.Server.ApiResponse.Shared.Models {
  [Obsolete]
  public class ApiResponseResult {
    private bool? _status;

    public bool Status {
      // An explicit value wins; if none is set, status is true only when no error entries exist.
      get => _status ?? Errors == null || Errors.Count == 0;
      set => _status = value;
    }

    public string? Message { get; set; }

    public Dictionary<string, string>? Errors { get; set; }
  }

  [Obsolete]
  public class ApiResponseResult<TResult> : ApiResponseResult {
    public ApiResponseResult() {
    }

    public ApiResponseResult(TResult? result) {
      Result = result;
    }

    public TResult? Result { get; set; }
  }
}

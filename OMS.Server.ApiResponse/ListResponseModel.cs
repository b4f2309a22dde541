/*
 * List replies that carry a page of items and a row count, plus a variant that holds one extra
 * typed value.
 */
using System.Collections.Generic;
#nullable enable
namespace OMS.Server.ApiResponse.Shared.Models {
  public class ListResponseModel<T> : ApiResponseModel {
    public ListResponseModel() {
    }

    public ListResponseModel(IList<T>? list) {
      List = list;
      // The count comes from the list's size, or 0 for a null list; three items give 3.
      RowsCount = list?.Count ?? 0;
    }

    public ListResponseModel(IList<T>? list, long rowsCount) {
      List = list;
      // Lets the caller report a total that is larger than the page returned.
      RowsCount = rowsCount;
    }

    public IList<T>? List { get; set; }
    public long RowsCount { get; set; }
  }

  public class ListResponseModelEx<T, TInfo> : ListResponseModel<T> {
    public ListResponseModelEx() {
    }

    public ListResponseModelEx(IList<T>? list) : base(list) {
    }

    public ListResponseModelEx(IList<T>? list, long rowsCount) : base(list, rowsCount) {
    }

    public ListResponseModelEx(IList<T>? list, long rowsCount, TInfo additionalInfo) : base(list, rowsCount) {
      AdditionalInfo = additionalInfo;
    }

    /// <summary>
    /// Holds the type's default value unless a constructor or setter assigns it.
    /// </summary>
    public TInfo AdditionalInfo { get; set; }
  }
}

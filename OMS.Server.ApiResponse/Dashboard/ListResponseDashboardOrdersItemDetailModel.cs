/*
 * List reply for dashboard order item details that puts a decimal case total in the extra slot.
 */
using System.Collections.Generic;
#nullable enable
namespace OMS.Server.ApiResponse.Shared.Models.Dashboard;
public class ListResponseDashboardOrdersItemDetailModel<T> : ListResponseModelEx<T, decimal> {
  public ListResponseDashboardOrdersItemDetailModel() {
  }

  public ListResponseDashboardOrdersItemDetailModel(IList<T>? list) : base(list) {
  }

  public ListResponseDashboardOrdersItemDetailModel(IList<T>? list, long rowsCount, decimal totalCases) : base(list, rowsCount, totalCases) {
  }

  /// <summary>
  /// Alias for AdditionalInfo, so writing either changes both; the constructors without a total
  /// leave it at zero.
  /// </summary>
  public decimal TotalCases { get => AdditionalInfo; set => AdditionalInfo = value; }
}

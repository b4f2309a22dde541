/*
 * Generic report request carrying one header model of type TModel and a list of TItem rows.
 */
namespace OMS.Models.Shared.Reports;

public class ReportRequestModel<TModel, TItem> : ReportRequestBaseModel
{
    public TModel Model { get; set; }
    public IList<TItem> Items { get; set; }
}

/*
 * Order note as a report shows it: a name and its text.
 */
namespace OMS.Shared.Common.Models;

public interface IReportOrderNoteModel
{
    string Name { get; set; }
    string Text { get; set; }
}

/*
 * Email model part that carries a read-only id plus a checklist title and log.
 */
namespace OMS.Shared.Common.Models.Emails;

public interface IEmailWithChecklist
{
    long? Id { get; }

    string ChecklistTitle { get; set; }

    string ChecklistLog { get; set; }
}

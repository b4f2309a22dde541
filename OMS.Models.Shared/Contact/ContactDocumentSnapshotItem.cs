/*
 * Holds one document row listed for a contact: id, name, optional date, status text and id, and
 * optional amount and open balance.
 */
using System.Diagnostics.CodeAnalysis;

namespace OMS.Models.Shared.Contact;

public class ContactDocumentSnapshotItem
{
    public long Id { get; set; }
    public string Name { get; set; }
    public DateTime? Date { get; set; }
    public string Status { get; set; }
    public int? StatusId { get; set; }
    public decimal? Amount { get; set; }
    public decimal? OpenBalance { get; set; }
}

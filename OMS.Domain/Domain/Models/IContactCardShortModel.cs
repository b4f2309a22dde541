/*
 * Minimal contact card contract with settable contact details, group and optional owner. It also
 * has a read-only card id whose value each implementer decides.
 */
using OMS.Domain.Base;

namespace OMS.Domain.Models;

public interface IContactCardShortModel
{
    public string ContactName { get; set; } 
    public string Title { get; set; } 
    public string Email { get; set; }
    public string Phone { get; set; }
    public NameModel Group { get; set; }
    public long? OwnerId { get; set; }
    /// <summary>
    /// Id of the contact card itself.
    /// </summary>
    public long? ContactCardId { get; }
}

/*
 * Flat set of details about a document linked to a task. It holds the number, status id, name and
 * color, sales rep flag and ids, tags as one string, and owner id, names and type.
 */
namespace OMS.Models.Shared.UserTask;

public class UserTaskLinkedDocumentInfoDto
{
    public string DocumentNumber { get; set; }

    public long? DocumentStatusId { get; set; }

    public string DocumentStatusName { get; set; }

    public string DocumentStatusColor { get; set; }

    /// <summary>
    /// HasSalesRepId is stored on its own, not derived from the two nullable ids below.
    /// </summary>
    public bool HasSalesRepId { get; set; }

    public long? SalesRepresentativeId { get; set; }

    public long? SalesRepUserId { get; set; }

    public string Tags { get; set; }

    public long? EntityOwnerId { get; set; }

    public string EntityOwnerName { get; set; }

    public string EntityOwnerDisplayName { get; set; }

    public string EntityOwnerType { get; set; }
}

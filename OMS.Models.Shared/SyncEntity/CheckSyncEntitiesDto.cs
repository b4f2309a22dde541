/*
 * Request body carrying a list of id and entity-type pairs to check.
 */
namespace OMS.Models.Shared.SyncEntity;

public class CheckSyncEntitiesDto
{
    public IList<IdEntityTypeDto> EntityIds { get; set; }
}

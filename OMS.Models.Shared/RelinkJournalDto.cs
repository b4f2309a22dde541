/*
 * Adds a target QbId string to the members of IdEntityTypeDto.
 */
namespace OMS.Models.Shared
{
    public class RelinkJournalDto : IdEntityTypeDto
    {
        public string TargetQbId { get; set; }
    }
}

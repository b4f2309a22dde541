/*
 * Name entry with an optional integer index.
 */
namespace OMS.Models.Shared.Base
{
    public class NameIndexDto : NameDto
    {
        public int? Index { get; set; }
    }
}

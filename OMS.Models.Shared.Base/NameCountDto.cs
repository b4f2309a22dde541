/*
 * Name entry with an integer count.
 */
namespace OMS.Models.Shared.Base
{
    public class NameCountDto : NameDto
    {
        public int Count { get; set; }
    }
}

/*
 * Holds a level number alongside a MaxChildLevel value.
 */
namespace OMS.Models.Shared.Base
{
    public class ChildLevelDto
    {
        public int Level { get; set; }
        public int MaxChildLevel { get; set; }
    }
}

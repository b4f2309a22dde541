/*
 * A due period of optional days, hours and minutes. IsEmpty is true only when all three are null,
 * so a zero counts as set.
 */
using Newtonsoft.Json;
namespace OMS.Models.Shared
{
    public class DuePeriodDto
    {
        public int? Days { get; set; }
        public int? Hours { get; set; }
        public int? Minutes { get; set; }

        public bool IsEmpty()
        {
            return Days == null && Hours == null && Minutes == null;
        }
    }
}

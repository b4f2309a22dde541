/*
 * Holds one dimension row: its name, type and values as text, plus an error flag and reason.
 */
namespace OMS.Models.Shared.ExcelModels
{
    public class DimensionsInfo
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string Values { get; set; }

        public bool Error { get; set; }

        public string ErrorReason { get; set; }
    }
}

/*
 * A count paired with a total size in bytes.
 */
namespace OMS.Models.Shared.Storage
{
    public class FolderTotalsModel
    {
        public int Count { get; set; }

        public long Bytes { get; set; }
    }
}

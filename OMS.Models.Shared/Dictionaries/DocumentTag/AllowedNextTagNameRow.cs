/*
 * Pairs a document tag id with one allowed-next tag name, one row per pair.
 */
namespace OMS.Models.Shared.Dictionaries.DocumentTag
{
    public class AllowedNextTagNameRow
    {
        public long DocumentTagId { get; set; }

        public string Name { get; set; }
    }
}

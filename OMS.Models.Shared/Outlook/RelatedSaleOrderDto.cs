/*
 * Minimal sale order reference: its id and its SO number string.
 */
namespace OMS.Models.Shared.Outlook
{
    public class RelatedSaleOrderDto
    {
        public long Id { get; set; }
        public string SONumber { get; set; }
    }
}

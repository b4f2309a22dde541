/*
 * Holds a reduced set of order-line fields: notes, descriptions, tags, brands, an estimated
 * arrival date and subtotal settings. None of its lists is initialized, so each is null until set.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Tags;

namespace OMS.Models.Shared.SaleOrder.Save;

public class SaveSaleOrderItemShortWebContract : BaseDto, ITargetNotes, ITargetOrderDescription, IHaveOrderTags, IBrandRelation
{
    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public bool IsSubtotal { get; set; }
    public string SubtotalDescription { get; set; }
    public DateTime? EstTimeOfArrival { get; set; }
    public List<BrandDto> Brands { get; set; }
}

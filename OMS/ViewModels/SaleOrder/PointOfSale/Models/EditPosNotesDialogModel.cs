/*
 * Input for the point-of-sale notes dialog: the order note, the order descriptions, a list of
 * tags, and whether the tags are shown.
 */
using System.Collections.Generic;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
namespace OMS.ViewModels.SaleOrder.PointOfSale.Models;

public class EditPosNotesDialogModel
{
    public OrderNoteModel Note { get; set; }

    public IList<OrderDescriptionModel> Descriptions { get; set; }

    public IList<TagModel> TagModel { get; set; }

    public bool ShowTags { get; set; }
}

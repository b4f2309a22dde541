/*
 * Gathers an order's notes, description rows and tags into one data object, each as its own list.
 */
using System.Collections.Generic;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;

namespace OMS.Domain.Models.Orders
{
    public class FullDescriptionModel : BaseDto
    {
        public IList<OrderNoteModel> Notes { get; set; }

        public IList<OrderDescriptionModel> Descriptions { get; set; }
        
        public IList<TagModel> Tags { get; set; }
        
    }
}

/*
 * Carries what the invoice actions panel needs: the invoice, the action to confirm, the changed
 * item lists and what to do afterwards.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using System.Collections.Generic;

namespace OMS.ViewModels.Invoice.Edit.ActionsManager.Models
{
    public class InvoiceActionManagerInputModel
    {
        /// <summary>
        /// Both lists start empty so the panel's Count checks work when the caller sets neither.
        /// </summary>
        public InvoiceActionManagerInputModel()
        {
            DeletedItems = new List<long>();
            DecreasedItems = new List<long>();
        }

        public bool IsDropShip { get; set; }
        public ActionType ActionType { get; set; }
        public string Title { get; set; }

        public long InvoiceId { get; set; }
        public IList<long> DeletedItems { get; set; }
        public IList<long> DecreasedItems { get; set; }

        public ActionsManagerNextAction NextAction { get; set; }
        public bool SkipClose { get; set; }
    }
}

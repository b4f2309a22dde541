/*
 * Helpers that build, order, number and print order notes. TryInitOrderNotes creates the note list
 * lazily and may insert an internal item note at its front. AddNote places a new note next to
 * notes of the same kind. GroupAndSetNoteIndexes numbers notes that share a reference type, and
 * PrintNotes uses those numbers when it renders the list. GetNewForOrderItem sets the audience
 * flags a new note gets from the document type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Domain.Models.Note
{
    public static class OrderNoteModelExtensions
    {
        /// <summary>
        /// Returns the source's own collection, creating it when null. If itemInternalNote has text
        /// and no OrderItemInternal note exists yet, an internal-only note is put at index 0.
        /// Calling it again with the same text adds nothing, because the check looks at the
        /// reference type, not the text.
        /// </summary>
        public static ObservableCollection<OrderNoteModel> TryInitOrderNotes(
            this IOrderNoteSource orderNoteSource,
            BusinessObjectType objectType,
            string itemInternalNote = null)
        {
            if (orderNoteSource.Notes is null)
            {
                var noteModels = new ObservableCollection<OrderNoteModel>();

                if (!string.IsNullOrWhiteSpace(itemInternalNote))
                {
                    OrderNoteModel itemNote = GetNewForOrderItem(objectType, NoteReferenceType.OrderItemInternal, itemInternalNote);
                    // Overrides the flags GetNewForOrderItem chose, so the item note is internal
                    // only whatever the document type.
                    itemNote.ToVendor = itemNote.ToCustomer = false;
                    itemNote.Internal = true;
                    noteModels.Insert(0, itemNote);
                }

                orderNoteSource.Notes = noteModels;
            }
            else if (orderNoteSource.Notes.All(c => c.NoteReferenceType != NoteReferenceType.OrderItemInternal) 
                     && !string.IsNullOrWhiteSpace(itemInternalNote))
            {
                OrderNoteModel itemNote = GetNewForOrderItem(objectType, NoteReferenceType.OrderItemInternal, itemInternalNote);
                itemNote.ToVendor = itemNote.ToCustomer = false;
                itemNote.Internal = true;
                orderNoteSource.Notes.Insert(0, itemNote);
            }

            return orderNoteSource.Notes;
        }

        /// <summary>
        /// Places the note after the last note of the same reference type. Otherwise a
        /// ShipViaWarning goes first. Failing that, the note goes after the last OrderItemInternal
        /// note, and at the end when there is none. For example, with [OrderItemInternal,
        /// CustomerWarning], another CustomerWarning goes to index 2 and an OrderItemWarning to
        /// index 1.
        /// </summary>
        public static void AddNote(this IList<OrderNoteModel> orderNoteModels, OrderNoteModel orderNoteModel)
        {
            OrderNoteModel lastNote = orderNoteModels.LastOrDefault(c => c.NoteReferenceType == orderNoteModel.NoteReferenceType);

            if (lastNote != null)
            {
                // The new note goes one slot past the match, so notes of a kind keep their order
                // of adding.
                int index = orderNoteModels.IndexOf(lastNote);
                index++;
                orderNoteModels.Insert(index, orderNoteModel);
                return;
            }

            if (orderNoteModel.NoteReferenceType == NoteReferenceType.ShipViaWarning)
            {
                orderNoteModels.Insert(0, orderNoteModel);
                return;
            }

            OrderNoteModel internalNote = orderNoteModels.LastOrDefault(c => c.NoteReferenceType == NoteReferenceType.OrderItemInternal);

            if (internalNote != null)
            {
                int index = orderNoteModels.IndexOf(internalNote);
                index++;
                orderNoteModels.Insert(index, orderNoteModel);
                return;
            }


            orderNoteModels.Add(orderNoteModel);
        }

        /// <summary>
        /// Returns an empty string when no note has text. Otherwise it prints every note, empty
        /// ones included, one per line with no trailing newline, as "label index: text" or "label:
        /// text". The label is the enum description of the reference type.
        /// </summary>
        public static string PrintNotes(this IList<OrderNoteModel> notes)
        {
            StringBuilder
                stringBuilder = new StringBuilder();

            if (notes.Any(c => !string.IsNullOrEmpty(c.Text)))
            {
                for (int i = 0; i < notes.Count; i++)
                {
                    var orderNoteModel = notes[i];
                    string label = ((Enum) orderNoteModel.NoteReferenceType).GetEnumDescription();

                    stringBuilder.Append(orderNoteModel.Index.HasValue
                        ? $"{label} {orderNoteModel.Index}: {orderNoteModel.Text}"
                        : $"{label}: {orderNoteModel.Text}");

                    if (i != notes.Count - 1)
                        stringBuilder.Append(Environment.NewLine);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds a note whose audience depends on the document type. Customer-side documents go to
        /// customer, internal and vendor. Vendor orders, quotes, debit memos, bills and vendor
        /// credits go to internal and customer. Purchasing, receiving, inventory and work orders go
        /// to internal and vendor. Pick tickets and shipments are internal only. Any unlisted type
        /// leaves every flag false.
        /// </summary>
        public static OrderNoteModel GetNewForOrderItem(BusinessObjectType businessObjectType, NoteReferenceType noteReferenceType, string text)
        {
            var note = new OrderNoteModel
            {
                Text = text,
                EntityType = businessObjectType,
                NoteReferenceType = noteReferenceType
            };

            switch (businessObjectType)
            {
                case BusinessObjectType.SaleOrder:
                case BusinessObjectType.SaleQuote:
                case BusinessObjectType.CreditMemo:
                case BusinessObjectType.Invoice:
                    note.ToCustomer = note.Internal = note.ToVendor = true;
                    break;
                case BusinessObjectType.VendorOrder:
                case BusinessObjectType.VendorQuote:
                case BusinessObjectType.DebitMemo:
                case BusinessObjectType.Bill:
                case BusinessObjectType.VendorCredit:
                    note.Internal = note.ToCustomer = true;
                    break;
                case BusinessObjectType.PurchaseOrder:
                case BusinessObjectType.Receive:
                case BusinessObjectType.VendorReturning:
                case BusinessObjectType.ReturnAuthorization:
                case BusinessObjectType.ReceiveInventory:
                case BusinessObjectType.ReceiveInventoryVendor:
                case BusinessObjectType.ItemReceipt:
                case BusinessObjectType.PurchaseQuote:
                case BusinessObjectType.InventoryTransfer:
                case BusinessObjectType.InventoryAdjustment:
                case BusinessObjectType.WorkOrder:
                case BusinessObjectType.ReceiveInventoryReturn:
                    note.Internal = note.ToVendor = true;
                    break;
                case BusinessObjectType.PickTicket:
                case BusinessObjectType.Shipment:
                    note.Internal = true;
                    break;
            }

            // Checked after the switch, so a ShipViaWarning note is internal only for every
            // document type.
            if (noteReferenceType == NoteReferenceType.ShipViaWarning)
            {
                note.Internal = true;
                note.ToCustomer = note.ToVendor = false;
            }

            return note;
        }

        /// <summary>
        /// Numbers notes from 1 within each reference type that has more than one note, in
        /// collection order; a type with a single note gets null. For example, types A, B, A give
        /// A=1, B=null, A=2.
        /// </summary>
        public static void GroupAndSetNoteIndexes(this IReadOnlyCollection<OrderNoteModel> noteModels)
        {
            foreach (var group in noteModels.GroupBy(c => c.NoteReferenceType))
            {
                if (group.Count() > 1)
                {
                    int index = 1;

                    foreach (var groupItem in group)
                    {
                        groupItem.Index = index;
                        index++;
                    }

                    continue;
                }

                foreach (var groupItem in group)
                {
                    groupItem.Index = null;
                }
            }
        }
    }
}

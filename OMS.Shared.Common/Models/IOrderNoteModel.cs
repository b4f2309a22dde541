/*
 * Order note text tied to an entity id and a note reference type, with flags named ToVendor,
 * ToCustomer, Internal, DoNotCopy and QuestionToCustomer.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models;

public interface IOrderNoteModel
{
    string Text { get; set; }
    long EntityId { get; set; }
    bool ToVendor { get; set; }
    bool ToCustomer { get; set; }
    bool Internal { get; set; }
    bool DoNotCopy { get; set; }
    bool QuestionToCustomer { get; set; }
    NoteReferenceType NoteReferenceType { get; set; }
}

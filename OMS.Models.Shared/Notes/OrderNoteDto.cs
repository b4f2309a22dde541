using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Notes
{
    /// <summary>
    /// A document note with audience flags, which decide which parties can see the note and where
    /// it is copied.
    /// </summary>
    public class OrderNoteDto : NameDto, IOrderNoteModel
    {
        public string Text { get; set; }
        public string BodyHtml { get; set; }

        public DateTime CreatedDate { get; set; }

        #region Document's note
        /// <summary>
        ///     Document's note to vendor
        /// </summary>
        public bool ToVendor { get; set; }

        /// <summary>
        ///     Document's note to customer
        /// </summary>
        public bool ToCustomer { get; set; }

        /// <summary>
        ///     Document's note internal
        /// </summary>
        public bool Internal { get; set; }

        /// <summary>
        ///     Sets Need Add Sign on Vendor Portal
        /// </summary>
        public bool NeedAddToVendor { get; set; }

        /// <summary>
        ///     Do not copy
        /// </summary>
        public bool DoNotCopy { get; set; }

        /// <summary>
        ///     Question to customer
        /// </summary>
        public bool QuestionToCustomer { get; set; }

        /// <summary>
        /// Owner keys are not serialized; the server fills them in from the request context.
        /// </summary>
        [JsonIgnore]
        public long EntityId { get; set; }

        [JsonIgnore]
        public BusinessObjectType EntityType { get; set; }

        /// <summary>
        /// Gets or sets the note reference type.
        /// </summary>
        public NoteReferenceType NoteReferenceType { get; set; }

        public string CreatedByName { get; set; }

        /// <summary>
        /// Derived value not written to JSON; it is true only for notes whose reference type is
        /// Memo.
        /// </summary>
        [JsonIgnore]
        public bool IsMemo => NoteReferenceType == NoteReferenceType.Memo;

        #endregion

        /// <summary>
        /// Returns the plain text only, so string joins and logs show the note body.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}

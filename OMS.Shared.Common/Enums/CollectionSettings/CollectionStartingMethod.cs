/*
 * Ways a collection activity begins, with None (0) meaning not set.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum CollectionStartingMethod
    {
        [Description("Not set")]
        None = 0,

        [Description("New Call")]
        Call = 1,

        [Description("New Email")]
        Email = 2,

        [Description("Field Visit")]
        FieldVisit = 3,

        /// <summary>
        /// PaymentSchedule is labelled Payments to Process, and Fax follows it implicitly as 5.
        /// </summary>
        [Description("Payments to Process")]
        PaymentSchedule = 4,
        [Description("Fax")]
        Fax,
    }
}

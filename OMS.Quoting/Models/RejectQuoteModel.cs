/*
 * Input from the reject quote step: the chosen action, which is null until one is picked, and a
 * description.
 */
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models
{
    public class RejectQuoteModel
    {
        #region Properties

        public RejectQuoteActionType? Action { get; set; }

        public string Description { get; set; }

        #endregion
    }
}

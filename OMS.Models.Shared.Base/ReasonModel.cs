/*
 * Id with a reason text and a list of item ids.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class ReasonModel : IdModel
    {
        public string Reason { get; set; }
        public IList<long> ItemIds { get; set; }
    }
}

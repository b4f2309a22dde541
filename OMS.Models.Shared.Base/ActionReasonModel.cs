/*
 * Request body that carries a list of ids together with one reason text.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class ActionReasonModel
    {
        public IList<long> Ids { get; set; }
        public string Reason { get; set; }
    }
}

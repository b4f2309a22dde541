/*
 * Id model extended with a list of child ids.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class IdModelWithChild : IdModel
    {
        public IList<long> ChildIds { get; set; }
    }
}

/*
 * Wraps a list of long ids; the list constructor keeps the caller's list reference rather than a
 * copy.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class IdsModel
    {
        public IList<long> Ids { get; set; }
        public IdsModel()
        {
            
        }

        public IdsModel(IList<long> ids)
        {
            Ids = ids;
        }
    }
}

/*
 * Wraps a list of names; the list constructor keeps the reference it is given rather than a copy.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class NamesModel
    {
        public NamesModel()
        {
        }
        public NamesModel(IList<string> names)
        {
            Names = names;
        }
        public IList<string> Names { get; set; }
    }
}

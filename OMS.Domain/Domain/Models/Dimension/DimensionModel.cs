/*
 * A named dimension together with its list of named values.
 */
using System.Collections.Generic;

using OMS.Domain.Base;

namespace OMS.Domain.Models.Dimension
{
    public class DimensionModel : NameModel
    {
        public IList<DimensionValueModel> Values { get; set; }
    }
}

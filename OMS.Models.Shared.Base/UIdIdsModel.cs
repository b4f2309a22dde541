/*
 * Wraps a list of Guid ids. Because this is the only constructor, the model cannot be built
 * without a list argument.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class UIdIdsModel
    {
        public UIdIdsModel(IList<Guid> ids)
        {
            Ids = ids;
        }
        public IList<Guid> Ids { get; set; }
    }
}

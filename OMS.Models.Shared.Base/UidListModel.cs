/*
 * Wraps a list of Guid id models.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class UidListModel
    {
        public IList<UIdModel> Models { get; set; }
    }
}

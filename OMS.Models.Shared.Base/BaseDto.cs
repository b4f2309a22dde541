/*
 * Base for DTOs, holding a nullable long Id and a RowsCount value, both overridable.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Base
{
    public class BaseDto : IIdModel
    {
        public virtual long? Id { get; set; }
        public virtual long RowsCount { get; set; }
    }
}

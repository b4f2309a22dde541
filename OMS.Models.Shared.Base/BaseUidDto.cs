/*
 * Guid-keyed counterpart of BaseDto, with the same overridable Id and RowsCount pair.
 */
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.Base
{
    public class BaseUidDto : IUIdModel
    {
        public virtual Guid? Id { get; set; }
        public virtual long RowsCount { get; set; }
    }
}

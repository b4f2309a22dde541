using System.Collections.Generic;

namespace OMS.Shared.Common.Enums
{
    public enum ListContentViewType
    {
        /// <summary>
        /// Implicit values: List 0, Scheduler 1.
        /// </summary>
        List,Scheduler,
    }
}

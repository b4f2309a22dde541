using System.Collections.Generic;

namespace OMS.Shared.Common.Enums
{
    public enum ListContentViewType
    {
        /// <summary>
        /// Implicit values: List 0, Scheduler 1.
        /// </summary>
        List,Scheduler,

        // Read by the code, not declared in the first commit: other names of the views above.
        Grid = List,
        Calendar = Scheduler,
    }
}

/*
 * Reasons a window can close, each pinned to an explicit number, from None at zero to
 * ApplicationExitCall at six.
 */
using Microsoft.VisualBasic;

namespace xCore
{
    public sealed class xVB
    {
        public enum CloseReason
        {
            None = 0,
            WindowsShutDown = 1,
            MdiFormClosing = 2,
            UserClosing = 3,
            TaskManagerClosing = 4,
            FormOwnerClosing = 5,
            ApplicationExitCall = 6
        }
    }
}

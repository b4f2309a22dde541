/*
 * Build revision suffix string and the same digits as an integer patch number.
 */
using Microsoft.VisualBasic;

namespace xCore
{
    public sealed class xBuildRevision
    {
        public const string MyAssemblyVersionCore_BuildRevision = ".2606.10129";
        public const int MyAssemblyVersionCore_Patch = 260610129;
    }

}

/*
 * Holds one SQL delay value, 50, whose unit is set by the code that uses it.
 */
namespace OMS.Shared.Common.Constants
{
    public class PerformanceConstants
    {
        public const int SqlBlockDelay = 50;
    }
}

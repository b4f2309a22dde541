using System;

namespace OMS.Shared.Common
{
    /// <summary>
    /// Environment extended class for setting up more convenient MaxDegreeOfParallelism fields
    /// </summary>
    public class EnvironmentEx
    {
        /// <summary>
        /// This MaxDegreeOfParallelism is three quarter times of how many CPUs in host server.
        /// It's equal to the result of Rounded-up(0.75 * N).
        /// </summary>
        public static int MaxDegreeOfParallelismThreeQuarterCpu
        {
            // With 6 processors this is 6 * 0.75 = 4.5, rounded up to 5. With 1 processor it is 1,
            // so it never drops to 0.
            get { return Convert.ToInt32(Math.Ceiling(Environment.ProcessorCount * 0.75)); }
        }

        /// <summary>
        /// This MaxDegreeOfParallelism is equal to how many CPUs in host server.
        /// It's equal to the result of N.
        /// </summary>
        public static int MaxDegreeOfParallelismEqualCpu
        {
            // ProcessorCount is read on every get, so the value follows the processors available
            // to the process.
            get { return Environment.ProcessorCount; }
        }

        /// <summary>
        /// This MaxDegreeOfParallelism is one and a half times of how many CPUs in host server.
        /// It's equal to the result of Rounded-up(1.5 * N).
        /// </summary>
        public static int MaxDegreeOfParallelismOneAndHalfCpu
        {
            // With 3 processors this is 4.5, rounded up to 5.
            get { return Convert.ToInt32(Math.Ceiling(Environment.ProcessorCount * 1.5)); }
        }

        /// <summary>
        /// This MaxDegreeOfParallelism is two times of how many CPUs in host server.
        /// It's equal to the result of 2 * N.
        /// </summary>
        public static int MaxDegreeOfParallelismTwoCpu
        {
            get { return Environment.ProcessorCount * 2; }
        }
    }
}

/*
 * Routes current time and date through solvodexCore's lambdas, so every caller shares the same
 * clock source.
 */
using System;
using System.Diagnostics;

namespace xCore.xNow
{
    public static class xNow
    {
        [DebuggerStepThrough]
        public static DateTime Now()
        {
            return solvodexCore.NowLambda();
        }

        [DebuggerStepThrough]
        public static DateTime Today()
        {
            return solvodexCore.TodayLambda();
        }
    }
}

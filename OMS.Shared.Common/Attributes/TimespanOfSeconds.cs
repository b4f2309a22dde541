/*
 * Property attribute that reads a value's text as a number of seconds and returns it as a
 * TimeSpan.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TimespanOfSeconds : Attribute
    {
        public TimeSpan? AsTimespan(object model)
        {
            if (model == null)
                return null;
            // Text that is not numeric gives null; "90" gives one minute thirty seconds.
            if (double.TryParse(model.ToString(), out var dbl))
                return TimeSpan.FromSeconds(dbl);
            else
                return null;
        }
    }
}

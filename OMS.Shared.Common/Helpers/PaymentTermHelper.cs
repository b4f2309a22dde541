/*
 * Computes a due date from a payment term, either a set number of days after the start or, for
 * date-driven terms, a set day of the month.
 */
using System;
using OMS.Shared.Common.Helpers.Interfaces;

namespace OMS.Shared.Common.Helpers
{
    public static class PaymentTermHelper
    {
        public static DateTime GetDueDate(IPaymentTermModel paymentTerm)
        {
            if (paymentTerm == null)
            {
                return DateTime.UtcNow;
            }

            return GetDueDate(paymentTerm, DateTime.UtcNow);
        }

        public static DateTime GetDueDate(IPaymentTermModel paymentTerm, DateTime starDate)
        {
            if (paymentTerm == null)
            {
                return starDate ;
            }

            int numberOfDays = 0;

            // With Days 10, a start on the 5th steps back to the previous month's last day and
            // adds 10, giving the 10th of the same month; a start on the 20th, or on a month's
            // last day, first moves a month ahead and so gives the 10th of the next month.
            if (paymentTerm.IsDrivenDate)
            {
                if (starDate.Day >= paymentTerm.Days || starDate.Day == DateTime.DaysInMonth(starDate.Year, starDate.Month))
                {
                    starDate = starDate.AddMonths(1);
                }

                starDate -= TimeSpan.FromDays(starDate.Day);

                var daysInMonth = DateTime.DaysInMonth(starDate.Year, starDate.Month);

                numberOfDays = daysInMonth < paymentTerm.Days ? daysInMonth : paymentTerm.Days ?? 0;

                starDate = starDate.AddDays(numberOfDays);
            }
            else
            {
                starDate = starDate.AddDays(paymentTerm.Days ?? 0);
            }

            return starDate;
        }
    }
}

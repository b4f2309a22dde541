using MireDex.Client.Extensions;
using MireDex.Common.Extensions;
using Xunit;

namespace OMS.Tests.Framework
{
    public class ExtensionTests
    {
        /// <summary>
        /// The key purchase-order requests are grouped by per customer: every white-space
        /// character goes, other characters stay in order.
        /// </summary>
        [Theory]
        [InlineData("Acme  Corp", "AcmeCorp")]
        [InlineData(" A\tB\r\nC ", "ABC")]
        [InlineData("NoSpaces", "NoSpaces")]
        [InlineData(null, null)]
        public void RemoveWhiteCharacters_drops_every_white_space(string text, string expected)
        {
            Assert.Equal(expected, text.RemoveWhiteCharacters());
        }

        /// <summary>
        /// The rule list views use to tell whether a tab or type is one of a set.
        /// </summary>
        [Theory]
        [InlineData(DayOfWeek.Saturday, true)]
        [InlineData(DayOfWeek.Sunday, true)]
        [InlineData(DayOfWeek.Monday, false)]
        public void IsIn_is_true_only_for_a_listed_value(DayOfWeek day, bool expected)
        {
            Assert.Equal(expected, day.IsIn(DayOfWeek.Saturday, DayOfWeek.Sunday));
            Assert.Equal(expected, day.IsIn([DayOfWeek.Saturday, DayOfWeek.Sunday]));
        }
    }
}

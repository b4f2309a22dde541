using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Primitives.Time;
using Xunit;

namespace OMS.Tests.Models;

/// <summary>
/// A company on a fixed UTC offset: models go to UTC and come back to local time.
/// </summary>
public class LocalUtcOffSetTests
{
    public class Stamp
    {
        public DateTime CreatedDate { get; set; }
    }

    [Fact]
    public void A_model_goes_to_utc_against_the_offset_and_back_with_it()
    {
        var time = new LocalUtcOffSet(-5, new TimeZoneHelper());
        var model = new Stamp { CreatedDate = new DateTime(2024, 3, 1, 10, 0, 0) };

        time.ConvertObjectToUtc(model);
        Assert.Equal(new DateTime(2024, 3, 1, 15, 0, 0), model.CreatedDate);

        time.ConvertObjectToLocalTime(model);
        Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), model.CreatedDate);
    }
}

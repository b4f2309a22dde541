/*
 * Tests MsrController's reading of magnetic card swipe text. ParseData turns a swipe into a card
 * object with track 1 and track 2 parts and a track type. IsCardMagneticInfoEntry tells whether
 * text begins a swipe, and IsCardMagneticInfoEnd tells whether the swipe has reached its end.
 */
using JALNOTIA.MSRP;
using Xunit;

namespace OMS.Tests.Msr;

public class MsrControllerTests
{
    /// <summary>
    /// One field is enough, because xUnit builds a new instance of the test class for each test.
    /// </summary>
    private readonly MsrController _controller = new();

    [Fact]
    public void ParseData_ReadsTrack1AndTrack2OfOneSwipe()
    {
        // A two-track swipe that ends in a carriage return. The end check gets the text with the
        // return trimmed off, while ParseData gets it untrimmed.
        var swipe = "%B4111111111111111^DOE/JOHN^27121010000000000?;4111111111111111=27121015432100000?\r";

        Assert.True(_controller.IsCardMagneticInfoEnd(swipe.TrimEnd('\r')));
        var card = _controller.ParseData(swipe);

        // With both tracks present the type is Track1And2. Each expiry field becomes the first day
        // of its month.
        Assert.Equal(CCInfoTrackType.Track1And2, card.TrackType);
        Assert.Equal('B', card.Track1.FormatCode);
        Assert.Equal("4111111111111111", card.Track1.PAN);
        Assert.Equal("JOHN DOE", card.Track1.Name);
        Assert.Equal(new DateTime(2027, 12, 1), card.Track1.ExpirationDate);
        Assert.Equal("101", card.Track1.ServiceCode);
        Assert.Equal("4111111111111111", card.Track2.PAN);
        Assert.Equal(new DateTime(2027, 12, 1), card.Track2.ExpirationDate);
        Assert.Equal("101", card.Track2.ServiceCode);
        // Track 2's discretionary data replaces track 1's.
        Assert.Equal("5432100000", card.Track1.DiscretionaryData);
    }

    [Fact]
    public void ParseData_ReadsATrack2OnlySwipe()
    {
        // Text with only the track 2 part gives a Track2 card. Its Track1 object still exists but
        // holds no number.
        var card = _controller.ParseData(";5555555555554444=29061010000?");

        Assert.Equal(CCInfoTrackType.Track2, card.TrackType);
        Assert.Equal("5555555555554444", card.Track2.PAN);
        Assert.Equal(new DateTime(2029, 6, 1), card.Track2.ExpirationDate);
        Assert.Null(card.Track1.PAN);
    }

    [Theory]
    [InlineData("")]
    [InlineData("4111111111111111")]
    [InlineData("B4111111111111111^DOE/JOHN^2712101?")]
    public void ParseData_ReturnsNullForTextThatIsNotASwipe(string data)
    {
        // Empty text, a bare number, and track 1 text without its start sentinel all give null
        // rather than an exception.
        Assert.Null(_controller.ParseData(data));
    }

    [Fact]
    public void IsCardMagneticInfoEnd_WaitsForTheEndSentinel()
    {
        Assert.True(_controller.IsCardMagneticInfoEntry("%B41111"));
        Assert.False(_controller.IsCardMagneticInfoEnd("%B41111"));
        // Entry is true as soon as the start sentinel is seen, but End is true only once the end
        // sentinel arrives, even with a trailing NUL after it.
        Assert.True(_controller.IsCardMagneticInfoEnd("%B41111?\0"));
    }

    [Fact]
    public void ParseData_Track1WithoutFieldSeparators_KeepsOnlyTheNumber()
    {
        // With no field separators, track 1 keeps only the number; the name stays null and the
        // expiry stays at DateTime's default.
        var card = _controller.ParseData("%B4111111111111111?");

        Assert.Equal("4111111111111111", card.Track1.PAN);
        Assert.Null(card.Track1.Name);
        Assert.Equal(default, card.Track1.ExpirationDate);
    }

    [Fact]
    public void ParseData_Track2WithoutExpirySeparator_Throws()
    {
        // Track 2 without its expiry separator makes ParseData throw IndexOutOfRangeException,
        // unlike the inputs above that give null.
        Assert.Throws<IndexOutOfRangeException>(() => _controller.ParseData(";4111111111111111?"));
    }
}

/*
 * Tests the xCore card checks that a card payment relies on: the check digit, the brand read from
 * a number, CVV length by brand, expiry normalisation, single-use token signatures, CVV masking in
 * request text, and tag parsing of a byte array. Each test calls the library directly and asserts
 * on its return values or exception messages.
 */
using xCore;
using xCore.solvodexParse;
using Xunit;

namespace OMS.Tests.Payments;

/// <summary>xCore's card checks that a card payment rests on.</summary>
public class CardChecksTests
{
    /// <summary>
    /// In two of the pairs, the valid and invalid numbers differ only in the last digit, so the
    /// check digit alone decides.
    /// </summary>
    [Theory]
    [InlineData("4111111111111111", true)]
    [InlineData("378282246310005", true)]
    [InlineData("79927398713", true)]
    [InlineData("4111111111111112", false)]
    [InlineData("79927398710", false)]
    public void LuhnCheck_AcceptsOnlyNumbersWithAValidCheckDigit(string number, bool valid)
    {
        Assert.Equal(valid, solvodexValidate.CreditCard.LuhnCheck(number));
    }

    /// <summary>
    /// Two numbers with different leading digits map to the same brand, and the last number matches
    /// no brand and gives Unknown.
    /// </summary>
    [Theory]
    [InlineData("4111111111111111", CreditCards.EnumCardTypes.Visa)]
    [InlineData("5555555555554444", CreditCards.EnumCardTypes.MasterCard)]
    [InlineData("2221000000000009", CreditCards.EnumCardTypes.MasterCard)]
    [InlineData("378282246310005", CreditCards.EnumCardTypes.Amex)]
    [InlineData("6011111111111117", CreditCards.EnumCardTypes.Discover)]
    [InlineData("36227206271667", CreditCards.EnumCardTypes.Diners)]
    [InlineData("3530111333300000", CreditCards.EnumCardTypes.JCB)]
    [InlineData("9999999999999995", CreditCards.EnumCardTypes.Unknown)]
    public void CreditCardType_IsReadFromTheNumber(string number, CreditCards.EnumCardTypes type)
    {
        Assert.Equal(type, CreditCards.CreditCardType(number));
    }

    /// <summary>
    /// An empty string means the CVV is accepted. The 15-digit number's brand takes four digits,
    /// the other brand takes three, and NA is accepted. Any other length gives a message that names
    /// the length.
    /// </summary>
    [Theory]
    [InlineData("1234", "378282246310005", "")]
    [InlineData("123", "378282246310005", "Invalid CVV Length (3)")]
    [InlineData("123", "4111111111111111", "")]
    [InlineData("1234", "4111111111111111", "Invalid CVV Length (4)")]
    [InlineData("NA", "4111111111111111", "")]
    [InlineData("12345", "4111111111111111", "Invalid CVV Length (5)")]
    public void CVV_LengthDependsOnTheCardBrand(string cvv, string number, string message)
    {
        Assert.Equal(message, solvodexValidate.CreditCard.CVV(cvv, number));
    }

    [Fact]
    public void Exp_NormalisesAFutureDateAndRefusesAPastOrMalformedOne()
    {
        // The date is built from today, so the future case stays in the future whenever the test
        // runs. Input in M/yy form comes back as MMyy.
        var nextYear = DateTime.Today.AddYears(1);

        Assert.Equal(nextYear.ToString("MMyy"), solvodexValidate.CreditCard.Exp(nextYear.ToString("M/yy")));
        // Each refusal is an InvalidValueException. A past month gives the expired message, two
        // characters give the length message, and month 13 gives the invalid-date message.
        Assert.Equal("Expired Card", Assert.Throws<InvalidValueException>(() => solvodexValidate.CreditCard.Exp("0120")).Message);
        Assert.Equal("Invalid Expiration Length (2)", Assert.Throws<InvalidValueException>(() => solvodexValidate.CreditCard.Exp("12")).Message);
        Assert.Equal("Invalid Expiration Date", Assert.Throws<InvalidValueException>(() => solvodexValidate.CreditCard.Exp("1399")).Message);
    }

    [Fact]
    public void SingleUseToken_WithAShortTimeToLive_StaysValidAfterParsing()
    {
        const string secret = "shared-secret";
        const string unsigned = "4111xxxxxxxx1111;sut_01_cvv_01_20240102T030405Z_0900_hf-rnfg-1_0123456789abcdef0123456789abcdef";
        // The signature is the lowercase hex SHA-256 of the unsigned text followed by the secret,
        // appended after an underscore. IsValid with that secret should therefore accept it, and
        // the message shows the token as it is written back.
        var signature = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(unsigned + secret))).ToLowerInvariant();

        var token = xCore.Ifields.SingleUseToken.SingleUseToken.Parse(unsigned + "_" + signature);

        Assert.True(token.IsValid(secret), $"A token signed with TTL 0900 must pass its signature check; it is written back as '{token}'.");
    }

    [Fact]
    public void MaskSensitiveData_MasksEveryCvvAndLeavesOtherDigitsAlone()
    {
        // Only the value after cvv= becomes xxx; the amount's digits stay. Every cvv pair is
        // masked, not just the first.
        Assert.Equal("xAmount=123&cvv=xxx", solvodexCore.MaskSensitiveData("xAmount=123&cvv=123"));
        Assert.Equal("cvv=xxx&cvv=xxx", solvodexCore.MaskSensitiveData("cvv=123&cvv=456"));
    }

    [Fact]
    public void ParseTags_ReturnsATrailingSingleByteAsEndByte()
    {
        // The tag's value is expected as hex text under xTag5A, the trailing single byte under
        // EndByte, and no other entries.
        var tags = new byte[] { 0x5A, 0x02, 0x41, 0x11, 0x90 }.ParseTags();

        Assert.Equal("4111", tags.TryGetValue("xTag5A"));
        Assert.True(tags.ContainsKey("EndByte"), "Keys after parsing 5A 02 41 11 90: " + string.Join(",", tags.Keys));
        Assert.Equal("90", tags["EndByte"]);
        Assert.Equal(2, tags.Count);
    }
}

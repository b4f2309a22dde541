namespace OMS.Models.Shared.Settings;

/// <summary>
/// The user's own set-up: country and language, the side the main menu stands on and the user they
/// administer.
/// </summary>
public class UserSettingsDto
{
    public string Country { get; set; }

    public string LanguageCode { get; set; }

    /// <summary>
    /// True when the main menu stands on the right.
    /// </summary>
    public bool UsesActualRightMenu { get; set; }

    public long? AdminForUserId { get; set; }

    /// <summary>
    /// The regional part of the set-up (country and language).
    /// </summary>
    public RegionalSettingsDto ConvertToRegionalSettingsDto()
    {
        return new RegionalSettingsDto
        {
            Country = Country,
            LanguageCodeResource = LanguageCode
        };
    }
}

/// <summary>
/// Regional settings of the current user: country and the language of the program's texts.
/// </summary>
public class RegionalSettingsDto
{
    public string Country { get; set; }

    public string LanguageCodeResource { get; set; }
}

/*
 * Turns pick order states and stored picker or checker entries into the text and option lists that
 * screens show for checking.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder.Enums;

namespace OMS.Models.Shared.PickOrder.Helpers;

public static class PickOrderDisplayHelper
{
    /// <summary>
    /// On the AwaitingVerification tab a Verified state wins over any sub-status. On the Picked tab
    /// only Verified gives text. Every other case, such as Picked and not verified, gives an empty
    /// string.
    /// </summary>
    public static string GetCheckerDisplayStatusText(PickOrderTabType tab, PickOrderSubStatus subStatus, PickOrderVerificationStatus verificationStatus)
    {
        if (tab == PickOrderTabType.AwaitingVerification)
        {
            if (verificationStatus == PickOrderVerificationStatus.Verified)
            {
                return "Verified";
            }

            if (subStatus == PickOrderSubStatus.InChecking)
            {
                return "In Checking";
            }

            if (subStatus == PickOrderSubStatus.AwaitingVerification)
            {
                return "Pending Verification";
            }
        }

        if (tab == PickOrderTabType.Picked && verificationStatus == PickOrderVerificationStatus.Verified)
        {
            return "Verified";
        }

        return string.Empty;
    }

    /// <summary>
    /// Splits on at most the first two colons, so "X:42:Ann: B" gives Id 42 and Name "X: Ann: B".
    /// With fewer than three parts the whole entry is kept as the name. A second part that is not a
    /// number, as in "X:abc:Ann", gives a null Id and the name "X: Ann".
    /// </summary>
    public static NameDto ParsePickerCheckerEntry(string entry)
    {
        var parts = entry.Split(':', 3);

        return new NameDto
        {
            Id = parts.Length > 1 && long.TryParse(parts[1], out var typeId) ? typeId : null,
            Name = parts.Length > 2 ? parts[0] + ": " + parts[2] : entry // Just in case parsing fails
        };
    }

    /// <summary>
    /// These labels match the texts GetCheckerDisplayStatusText gives for the same tab, except "Not
    /// Verified", which that method shows as an empty string. Any other tab gets an empty list.
    /// </summary>
    public static IList<NameDto> GetCheckerDisplayStatusOptions(PickOrderTabType tab)
    {
        if (tab == PickOrderTabType.AwaitingVerification)
        {
            return new List<NameDto>
            {
                new(1, "Pending Verification"),
                new(2, "In Checking"),
                new(3, "Verified")
            };
        }

        if (tab == PickOrderTabType.Picked)
        {
            return new List<NameDto>
            {
                new(3, "Verified"),
                new(0, "Not Verified")
            };
        }

        return new List<NameDto>();
    }
}

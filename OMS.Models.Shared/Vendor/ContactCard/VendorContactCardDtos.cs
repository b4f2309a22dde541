/*
 * Data shapes for a vendor's contact cards: the full card with contact details, role flags and
 * group memberships, a per-card notification setting, a flattened short form with tree position
 * and group fields, and plain group records. Cards and groups carry a Guid IdForSave next to the
 * numeric id from BaseDto or NameDto. The email setting refers to its card by both a nullable
 * numeric id and a Guid.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Models.Shared.Vendor.ContactCard;

public class VendorContactCardDto : BaseDto
{
    public long? VendorId { get; set; }
    public string ContactName { get; set; }
    public string Title { get; set; }
    public string Phone { get; set; }
    public string Mobile { get; set; }
    public string Fax { get; set; }
    public string Email { get; set; }

    public bool ItemReceipt { get; set; }
    public bool PO { get; set; }
    public bool Credit { get; set; }
    public bool Bill { get; set; }

    public bool VendorReport { get; set; }

    public Guid IdForSave { get; set; }
    public IList<VendorContactCardGroupInfoDto> VendorContactGroups { get; set; }

    /// <summary>
    /// Returns ContactName, so an unset name yields null.
    /// </summary>
    public override string ToString()
    {
        return ContactName;
    }

}

public class VendorContactCardEmailSettingDto : BaseDto
{
    public long? VendorContactCardId { get; set; }
    public Guid VendorContactCardIdForSave { get; set; }
    public bool SendEmail { get; set; }
    public bool SendText { get; set; }
    public VendorContactCardEmailSettingType SettingType { get; set; }
}

public class VendorContactCardGroupInfoDto : NameDto
{
    public Guid IdForSave { get; set; }
    public bool IsAdministrator { get; set; }
}

public class VendorContactCardShortDto : BaseDto
{
    public string ContactName { get; set; }
    public string Title { get; set; }
    public string Email { get; set; }
    public int NestedLevel { get; set; }
    public bool IsParent { get; set; }
    public long? VendorContactGroupId { get; set; }
    public string VendorContactGroupName { get; set; }
    public bool CheckedByDefault { get; set; }
    public long? OwnerId { get; set; }
}

public class VendorContactGroupDto : NameDto
{
    public Guid IdForSave { get; set; }
}

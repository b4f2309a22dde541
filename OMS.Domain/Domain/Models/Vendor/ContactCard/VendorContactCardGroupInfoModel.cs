/*
 * Describes one entry of a contact card's GroupInfos list: a named group with an optional Guid key
 * and an administrator flag.
 */
using System;
using OMS.Domain.Base;


namespace OMS.Domain.Models.Vendor.ContactCard;

public class VendorContactCardGroupInfoModel : NameModel
{
    public Guid? IdForSave { get; set; }
    public bool IsAdministrator { get; set; }
}

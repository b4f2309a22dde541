/*
 * Classifies addresses as commercial, PO box or residential. None has empty display text, and
 * Unknown, unlike the others, carries only a Description.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum AddressClassificationType
{
    [Name("")]
    [Description("")]
    None,
    [Name("Commercial")] 
    [Description("Commercial")] 
    Commercial,
    [Name("PO Box")] 
    [Description("PO Box")] 
    POBox,
    [Name("Residential")] 
    [Description("Residential")] 
    Residential,
    [Description("Unknown")]
    Unknown,
}

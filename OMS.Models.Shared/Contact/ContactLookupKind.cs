/*
 * Kind of contact lookup, customer or vendor, numbered from 1.
 */
namespace OMS.Models.Shared.Contact;

public enum ContactLookupKind
{
    Customer = 1,
    Vendor = 2,
}

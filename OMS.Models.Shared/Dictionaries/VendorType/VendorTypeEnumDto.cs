namespace OMS.Models.Shared.Dictionaries.VendorType
{
    /// <summary>
    /// Fixed vendor types the client asks the server about by value (cast to long), e.g. the
    /// accounts that cash can be paid out to.
    /// </summary>
    public enum VendorTypeEnumDto
    {
        PayOutTo
    }
}

using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// Documents a quick view can follow for state changes; each value stands for the business
    /// object type of the same name.
    /// </summary>
    public enum EntityName
    {
        CustomerCredit = BusinessObjectType.CustomerCredit,
    }
}

using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.PickOrder
{
    /// <summary>
    /// Represents the different modes for creating a pick order in the company settings
    /// </summary>
    public enum CompanySettingsCreatePickOrderMode
    {
        /// <summary>
        /// The pick order will be created manually
        /// </summary>
        [Name("Create Pick order manually")]
        Manually = 0,

        /// <summary>
        /// The pick order will be created automatically
        /// </summary>
        [Name("Create Pick order automatically")]
        Automatically = 1
    }
}

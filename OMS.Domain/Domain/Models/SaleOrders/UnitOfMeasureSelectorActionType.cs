namespace OMS.Domain.Models.SaleOrders
{
    /// <summary>
    /// What a line does with its quantity after a unit-of-measure choice: Save keeps the quantity
    /// and takes the case size, ResetToOriginal converts the quantity into the new unit,
    /// BackWithoutSave and ApplyCartonCBM keep the number the user had.
    /// </summary>
    public enum UnitOfMeasureSelectorActionType
    {
        Save = 1,
        ResetToOriginal = 2,
        BackWithoutSave = 3,
        ApplyCartonCBM = 4,
    }
}

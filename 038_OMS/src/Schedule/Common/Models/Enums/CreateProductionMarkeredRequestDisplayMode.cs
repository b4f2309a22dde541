namespace OMS.Schedule.Common.Models.Enums
{
    /// <summary>
    /// ProductionRequest is explicitly 0, so it is the default display mode.
    /// </summary>
    public enum CreateProductionMarkeredRequestDisplayMode
    {
        ProductionRequest = 0,

        ItemMarkerWizard,
    }
}

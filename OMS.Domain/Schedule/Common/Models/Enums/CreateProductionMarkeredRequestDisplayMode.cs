/*
 * Display modes for the production request screen. ItemMarkerWizard takes the implicit 1, so
 * values run 0 to 8 without gaps.
 */
namespace OMS.Schedule.Common.Models.Enums
{
    public enum CreateProductionMarkeredRequestDisplayMode
    {
        ProductionRequest = 0,

        ItemMarkerWizard,

        ByItemSingle = 2,
        SaleOrderWizards = 3,
        Default = 4,
        PlanningStructureBoms = 5,
        Input = 6,
        ByItem = 7,
        MakeRequestMode = 8,
    }
}

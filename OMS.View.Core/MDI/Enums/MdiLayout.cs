/*
 * Four arrangement modes: cascade, horizontal or vertical tiling, and icons.
 */
namespace OMS.View.Core.MDI.Enums
{
    public enum MdiLayout
    {
        Cascade,
        TileHorizontal,
        TileVertical,
        ArrangeIcons,
    }
}

// Stand-in for DevExpress WPF grid (DevExpress.Xpf.Grid): the element a grid cell shows its editor in, written from
// the callers in this repository (they only test whether focus moves to one).
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class LightweightCellEditor : ContentControl
    {
    }
}

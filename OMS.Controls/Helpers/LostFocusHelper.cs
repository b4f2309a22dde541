using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;

namespace OMS.Controls.Helpers
{
    public static class LostFocusHelper
    {
        /// <summary>
        /// Returns false when nothing has keyboard focus or when the focus is in a grid's cell (a
        /// lightweight cell editor, or a DataGrid's cell, as the grids here draw them, or an editor
        /// inside one); any other focused element gives true.
        /// </summary>
        public static bool IsNotCorrectTextEditLostFocus()
        {
            if (Keyboard.FocusedElement is not DependencyObject focusedElement)
            {
                return false;
            }

            // Leaving a cell by Tab starts editing the next one, so the focus sits in that cell's editor:
            // focus anywhere inside a cell counts as the cell.
            for (var current = focusedElement; current != null; current = GetParent(current))
            {
                if (current is LightweightCellEditor or System.Windows.Controls.DataGridCell)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Walks up from the focused element and answers only at the first cell editor found, so an
        /// outer grid's cell never matches when an inner editor holds focus.
        /// </summary>
        public static bool IsFocusInCell(object row, string columnName)
        {
            var current = Keyboard.FocusedElement as DependencyObject;
            while (current != null)
            {
                if (current is CellEditorBase cellEditor)
                {
                    return cellEditor.Column?.Name == columnName && Equals(cellEditor.RowData?.Row, row);
                }

                current = GetParent(current);
            }

            return false;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            // Elements that are not visuals, such as content elements, have no visual parent, so
            // the logical tree is used to keep climbing.
            return element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
        }
    }
}

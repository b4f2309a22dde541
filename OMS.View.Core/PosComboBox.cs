using System.Windows.Controls;

namespace OMS.View.Core
{
    /// <summary>
    /// Combo box of the point-of-sale views. Its caller, PosDateRangePickerControl, only binds
    /// to IsDropDownOpen of an enclosing PosComboBox; it adds nothing to ComboBox.
    /// </summary>
    public class PosComboBox : ComboBox
    {
    }
}

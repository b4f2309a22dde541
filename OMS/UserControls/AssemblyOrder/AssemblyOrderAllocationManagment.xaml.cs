/*
 * Loads the markup-defined layout when constructed and adds no state, handlers or behavior beyond
 * what BaseChildControl provides.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.AssemblyOrder
{
    /// <summary>
    /// Interaction logic for AssemblyOrderAllocationManagment.xaml
    /// </summary>
    public partial class AssemblyOrderAllocationManagment : BaseChildControl
    {
        #region Constructors

        public AssemblyOrderAllocationManagment()
        {
            // The generated InitializeComponent builds the XAML element tree.
            this.InitializeComponent();

        }
        #endregion
    }
}

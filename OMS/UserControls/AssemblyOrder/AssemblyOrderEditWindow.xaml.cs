/*
 * The constructor only builds the layout from the paired XAML; there is no further logic on top of
 * BaseChildControl.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.AssemblyOrder
{
    /// <summary>
    /// Interaction logic for AssemblyOrderEditWindow.xaml
    /// </summary>
    public partial class AssemblyOrderEditWindow : BaseChildControl
    {
        #region Constructors

        public AssemblyOrderEditWindow()
        {
            // Named elements from the XAML are reachable only after this call.
            this.InitializeComponent();
        }

        #endregion
    }
}

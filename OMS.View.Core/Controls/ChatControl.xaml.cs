/*
 * Code-behind for a user control whose constructor only loads its XAML content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace OMS.View.Core.Controls
{
    #region

    

    #endregion

    public partial class ChatControl : UserControl
    {
        #region Constructors

        public ChatControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}

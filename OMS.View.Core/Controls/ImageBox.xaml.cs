/*
 * Code-behind for a user control whose constructor just loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace OMS.View.Core.Controls
{
    #region

    

    #endregion

    public partial class ImageBox : UserControl
    {
        #region Constructors

        public ImageBox()
        {
            InitializeComponent();
        }

        #endregion
    }
}

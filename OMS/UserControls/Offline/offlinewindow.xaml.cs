/*
 * Child control marked with OfflineAccess; its constructor does nothing but load the XAML markup
 * through InitializeComponent.
 */
using System.Windows;

using OMS.Shared.Common.Attributes;
using OMS.Utils;

using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Offline
{
    /// <summary>
    /// Interaction logic for OfflineWindow.xaml
    /// </summary>
    [OfflineAccess]
    public partial class OfflineWindow : BaseChildControl
    {
        public OfflineWindow()
        {
            InitializeComponent();
                        
        }

    }
}

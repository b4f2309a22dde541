/*
 * BaseChildControl subclass whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.MerchantSettings
{
    public partial class MerchantStoreSettingsWindow : BaseChildControl
    {
        public MerchantStoreSettingsWindow()
        {
            InitializeComponent();
        }
    }
}

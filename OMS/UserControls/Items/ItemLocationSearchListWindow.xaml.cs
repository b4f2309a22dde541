/*
 * ItemLocationSearchListWindow is a BaseChildControl with no logic of its own; its constructor
 * only loads the XAML layout.
 */
using DevExpress.Xpf.Printing;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for ItemLocationSearchListWindow.xaml
    /// </summary>
    public partial class ItemLocationSearchListWindow : BaseChildControl
    {
        public ItemLocationSearchListWindow()
        {
            InitializeComponent();
        }
    }
}

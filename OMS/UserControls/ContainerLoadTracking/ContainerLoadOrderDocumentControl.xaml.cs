/*
 * WPF code-behind for a child control whose constructor just loads its XAML layout through
 * InitializeComponent.
 */
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.ContainerLoadTracking;
using System.Windows;

namespace OMS.UserControls.ContainerLoadTracking
{
    public partial class ContainerLoadOrderDocumentControl : BaseChildControl
    {
        public ContainerLoadOrderDocumentControl()
        {
            InitializeComponent();
        }
    }
}

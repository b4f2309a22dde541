/*
 * Code-behind for a BaseChildControl whose constructor loads its XAML, plus a visibility-change
 * handler that looks up the enclosing ContainerDialog through FindParent.
 */
using MireDex.Common.Extensions;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using ContainerDialog = OMS.View.Core.Windows.ContainerDialog;

namespace OMS.Quoting.UserControls
{
    public partial class QuoteApprovementWindow : BaseChildControl
    {
        public QuoteApprovementWindow()
        {
            InitializeComponent();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ContainerDialog parent = this.FindParent<ContainerDialog>();
        }
    }
}

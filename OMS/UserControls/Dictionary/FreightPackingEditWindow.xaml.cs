/*
 * Code-behind for a BaseChildControl edit view with no RoleAccess attribute; its only logic loads
 * the XAML layout.
 */
using FluentValidation;
using OMS.Client.Data;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace OMS.UserControls.Dictionary
{
    /// <summary>
    /// Interaction logic for FreightPackingEditWindow.xaml
    /// </summary>
    public partial class FreightPackingEditWindow : BaseChildControl
    {
        public FreightPackingEditWindow()
        {
            // Builds the XAML elements; named elements are null before it runs.
            InitializeComponent();
        }
    }
}

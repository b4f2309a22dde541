/*
 * A BaseChildControl whose code-behind only calls InitializeComponent, so the markup defines all
 * of its layout.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Notes;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for JournalEntryControl.xaml
    /// </summary>
    public partial class JournalEntryControl : BaseChildControl
    {
        public JournalEntryControl()
        {
            InitializeComponent();
        }
    }
}

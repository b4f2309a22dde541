/*
 * Code-behind for a control derived from BaseChildControl; its constructor only loads the
 * XAML-defined content through InitializeComponent and adds no logic of its own.
 */
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Locators;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Measurements.UserControls
{
    /// <summary>
    /// Interaction logic for CountControl.xaml
    /// </summary>
    public partial class CountControl : BaseChildControl
    {
        public CountControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a tag assignment view; the constructor loads its XAML and the class defines no
 * other members.
 */
using OMS.View.Core.UserControls.Base;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SimpleInjector;
using OMS.Core.Base;
using OMS.Utils;

namespace OMS.UserControls.Dictionary.Label
{
    /// <summary>
    /// Interaction logic for AssignTagsControl.xaml
    /// </summary>
    public partial class AssignTagsControl : BaseChildControl
    {
        public AssignTagsControl()
        {
            // This must run before any named element is used.
            InitializeComponent();
        }
    }
}

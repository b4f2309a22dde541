/*
 * Settings screen hosted as a BaseChildControl, whose code-behind only loads its XAML markup.
 */
using System.Windows.Controls;

using OMS.UserControls.Dialogs;
using OMS.Client.Data;
using OMS.Shared.Common;
using OMS.Utils;
using System.Linq.Expressions;
using System.Linq;
using static System.Linq.Queryable;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;


namespace OMS.UserControls.LtlSettings
{
    public partial class LtlSettingsWindow : BaseChildControl
    {
        /// <summary>
        /// Named elements from the XAML exist only after InitializeComponent runs, so any added
        /// setup must come after it.
        /// </summary>
        public LtlSettingsWindow()
        {
            // No code-behind logic beyond loading the XAML.
            InitializeComponent();
        }
    }
}

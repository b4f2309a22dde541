/*
 * Code-behind for a XAML-defined view deriving from BaseChildControl; the constructor only loads
 * the markup, so layout and bindings are declared in the XAML.
 */
using DevExpress.Xpf.Grid;
using OMS.Shared.Common.Managers;
using OMS.View.Core.UserControls.Base;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Controls;
using OMS.Shared.Common.Enums;
using OMS.Client.Data;

namespace OMS.UserControls.Dictionary
{
    /// <summary>
    /// Interaction logic for AccountTransactionsWindow.xaml
    /// </summary>
    public partial class AccountTransactionsWindow : BaseChildControl
    {
        public AccountTransactionsWindow()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;
using OMS.Managers.Events;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Form.Core;
using OMS.Managers.CollectionManager;
using OMS.Managers.Managers;
using System.Windows;
using DevExpress.Xpf.Grid;
using OMS.Controls.Commands;
using OMS.Utils.Extensions;
using OMS.ViewModels.QuoteRequest.List;
using OMS.View.Core.UserControls.Loading;
using OMS.Remote;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Forms;
using OMS.Core.Models;
using OMS.Managers.Commands;
using GridControl = DevExpress.Xpf.Grid.GridControl;

namespace OMS.UserControls.QuoteRequest.List
{
    public partial class QuoteRequestListControl
    {
        /// <summary>
        /// Has no logic beyond loading its markup; grid behavior is set in XAML.
        /// </summary>
        public QuoteRequestListControl()
        {
            InitializeComponent();
        }
    }
}

using MireDex.Common.Extensions;
using OMS.Quoting.ViewModels.VendorQuote;
using OMS.View.Core.Controls.AutoComplete.OpenAction;
using OMS.View.Core.Controls.ClearCommandSource;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.ViewModels.Core.Base;
using System.Windows;
using System.Windows.Controls;
using OMS.Managers;
using OMS.Models.Shared;
using OMS.Models.Shared.Data;
using OMS.Models.Shared.Entity;
using OMS.View.Core.ViewDataSources.Base;
using OMS.View.Core.ViewDataSources.BaseLookupViewDataSource.Base;
using OMS.View.Core.ViewDataSources.EntityViewDataSource.Base;
using OMS.View.Core.ViewDataSources.LookupViewDataSource;
using OMS.View.Core.ViewDataSources.StaticViewDataSources;
using DevExpress.Xpf.Grid;
using OMS.View.Core.Controls.RequestedTons;
using CalculationUtils = OMS.Utils.NameBased.Calcluation;
using DeliveryType = OMS.Models.Shared.Data.DeliveryType;
using OrderSource = OMS.Models.Shared.Data.OrderSource;
using OrderStatus = OMS.Models.Shared.Data.OrderStatus;


namespace OMS.Quoting.UserControls.VendorQuote
{
    public partial class VendorQuoteEditWindow : BaseChildControl
    {
        /// <summary>
        /// Window for editing a vendor quote. Everything is defined in the XAML, and this code only
        /// loads it.
        /// </summary>
        public VendorQuoteEditWindow()
        {
            InitializeComponent();
        }
    }
}

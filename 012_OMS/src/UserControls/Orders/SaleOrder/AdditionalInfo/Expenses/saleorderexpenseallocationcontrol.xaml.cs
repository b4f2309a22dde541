using System.Linq;
using System.Security.Cryptography;

using System.Windows;
using System.Net.Sockets;

using OMS.Controls.Orders.SaleOrder.EditControl.SaleOrderDetailsControl.SaleOrderTaxes.Dialogs;
using OMS.Shared.Common;
using OMS.Utils;

using OMS.Shared.Common.AppNavigation;
using static System.Linq.Queryable;
using static OMS.Utils.FlashMessageHelper;
using static OMS.Utils.PrintingHelper;
using OMS.Shared.Common.Data;
using static OMS.Shared.Common.StaticSharedValues;
using OMS.Shared.Common.Extensions;
using OMS.Shared.SerializableBag;
using OMS.Core.Base.Services.Abstractions.Dialogs;
using OMS.Shared.Common.Attributes;
using OMS.ViewModels.Orders.SaleOrders.Edit.Abstracts;
using OMS.ViewModels.Products.ItemState.ItemLot;
using System.Reflection.Emit;
using System.Net.NetworkInformation;
using System.Drawing.Text;
using System.Linq.Expressions;
using Nest;

using static OMS.Core.Helpers.ApplicationSharedServicesRepository;

using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Quotes.ViewModels;
using OMS.ViewModels.Orders.Shared.AdditionalInfo;
using OMS.ViewModels.Orders.Shared.OrdersTaxes.ViewModel;
using OMS.ViewModels.Users;
using OMS.Models.Shared.Measurements;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Managers;

namespace OMS.UserControls.Orders.SaleOrder.AdditionalInfo.Expenses
{
    /// <summary>
    /// Interaction logic for SaleOrderExpenseAllocationControl.xaml
    /// </summary>
    public partial class SaleOrderExpenseAllocationControl : BaseChildControl
    {
        public SaleOrderExpenseAllocationControl()
        {
            // All content and bindings come from the XAML, so this call must run before anything
            // touches named elements.
            InitializeComponent();
        }
    }
}

/*
 * BaseChildControl subclass whose only code is a constructor calling InitializeComponent.
 */
using System.Linq;
using System.Security.Cryptography;

using System.Windows;
using System.Net.Sockets;

using OMS.Shared.Common;
using OMS.Utils;

using static System.Linq.Queryable;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Attributes;
using System.Reflection.Emit;
using System.Net.NetworkInformation;
using System.Drawing.Text;
using System.Linq.Expressions;
using Nest;


using OMS.View.Core.UserControls.Base;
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
            // InitializeComponent parses the paired XAML and assigns any named elements to their
            // generated fields, so those fields stay null until this call has run.
            InitializeComponent();
        }
    }
}

using DevExpress.Mvvm.POCO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using OMS.Domain.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Preferences;
using OMS.Domain.Models.Schedule.WorkOrders;
using OMS.Domain.Services;
using OMS.Domain.Services.Dictionaries;
using OMS.Domain.Services.Payment;
using OMS.Domain.Services.Schedule.DispatchBoard;
using OMS.Domain.Services.TaxExemptProfile;
using OMS.Models.Schedule.WorkOrders.Search;
using OMS.Models.Schedule.WorkOrders.WorkOrderLookup;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter.Customer.CustomerLookup;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Payment.PaymentMethod;
using OMS.Models.Shared.Taxes;
using OMS.Models.User;
using OMS.Remote.Services.Dictionaries.DynamicDictionary;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Receivables.ACH;
using OMS.UI.Commands.Customer;
using OMS.UI.Commands.Measurements;
using OMS.UI.Commands.Measurements.Service;
using OMS.UI.Commands.Quoting;
using OMS.UI.Commands.Quoting.Service;
using OMS.UI.Commands.Receivables.ACH;
using OMS.UI.Commands.Receivables.MultipayPayment;
using OMS.UI.Commands.Schedule.WorkOrders;
using OMS.UI.Commands.Schedule.WorkOrders.Service;
using OMS.UI.Commands.User;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;
using OMS.ViewModels.Customer.Settings;
using OMS.ViewModels.Customer.WorkOrderEdit.Control;
using OMS.ViewModels.Measurements;
using OMS.ViewModels.Quoting;
using OMS.ViewModels.Quoting.Builders;
using OMS.ViewModels.Quoting.Helpers;
using OMS.ViewModels.Receivables.ACH.CustomerAchAccountEdit;
using OMS.ViewModels.Receivables.ACH.CustomerAchAccountEdit.Models;
using OMS.ViewModels.Receivables.ACH.CustomerAchAccounts;
using OMS.ViewModels.Schedule.Dialogs;
using OMS.ViewModels.Schedule.DispatchByPhone;
using OMS.ViewModels.Schedule.Dispatches;
using OMS.ViewModels.Schedule.DispatchForceSync;
using OMS.ViewModels.Schedule.Helpers;
using OMS.ViewModels.Schedule.Managers;
using OMS.ViewModels.Schedule.SnowAndIceTracker;
using OMS.ViewModels.Schedule.SnowAndIceTracker.Helpers;
using OMS.ViewModels.Schedule.WorkOrders.Edit.Control.Builders;
using OMS.ViewModels.Schedule.WorkOrders.Lookup;
using OMS.ViewModels.Schedule.WorkOrders.Lookup.Accounting;
using OMS.ViewModels.User.UserEdit;

namespace OMS.ViewModels.Customer.Tests
{
    /// <summary>
    /// Class CustomerEditControlNotDoVmTests.
    /// </summary>
    [TestClass()]
    public class CustomerEditControlNotDoVmTests
    {
        #region Address Tests

        /// <summary>
        /// Customer company edit control addresses tests.
        /// </summary>
        [TestMethod()]
        public void CustomerCompanyEditControlAddressesTests()
        {
        }

        #endregion
    }
}

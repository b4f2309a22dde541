using OMS.Domain.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Customer.CustomerEditViewModel;
using OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;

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

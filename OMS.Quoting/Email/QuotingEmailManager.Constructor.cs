/*
 * Builds a QuotingEmailManager from six collaborators: the quoting service, the email manager used
 * for sending, company settings, the unique file name checker, the logger factory and the security
 * manager. Each is kept in its underscore field for the class's other members to use.
 */
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Managers.Email;
using OMS.Managers.Email.Models;
using OMS.Models.Shared.Email;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Services;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Quoting.Models;


namespace OMS.Quoting.Email;

// The constructor [AutoGenerateConstructor] stands for: one argument per readonly field, in order.
public partial class QuotingEmailManager
{
    /// <summary>
    /// Parameter order follows the order of the fields they fill, so a new field needs its argument
    /// at the matching position.
    /// </summary>
    public QuotingEmailManager(QuotingService quotingService, EmailManager sendEmailManager,
        CompanySettingsProvider companySettingsProvider, UniqueFileNameChecker uniqueFileNameChecker,
        LoggerFactory loggerFactory, SecurityManager securityManager)
    {
        _quotingService = quotingService;
        _sendEmailManager = sendEmailManager;
        _companySettingsProvider = companySettingsProvider;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _loggerFactory = loggerFactory;
        _securityManager = securityManager;
    }
}

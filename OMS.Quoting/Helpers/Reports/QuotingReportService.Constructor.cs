/*
 * Builds a QuotingReportService from seven collaborators: the quoting service, logger factory,
 * unique file name checker, view parameters, a sender behind ISendEmailManager, the dialog helper
 * and the security manager. Each is stored unchanged in its underscore field. Nothing is checked
 * or called here, so a null argument only shows up when a member later uses that field.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Core.Base.Security;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Email;
using OMS.Quoting.Models.VendorQuote;
using OMS.Quoting.Services;
using OMS.Reports.DataSources.VendorQuoteReport.Web;
using OMS.Reports.VendorQuote;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using MireDex.Client.Utils;
using OMS.View.Core.UserControls.Base;
using Microsoft.Win32;

namespace OMS.Quoting.Helpers.Reports;

// The constructor [AutoGenerateConstructor] stands for: one argument per readonly field, in order.
public partial class QuotingReportService
{
    /// <summary>
    /// Parameters follow the field declaration order; adding a field means adding its argument in
    /// the same place.
    /// </summary>
    public QuotingReportService(QuotingService quotingService, LoggerFactory loggerFactory,
        UniqueFileNameChecker uniqueFileNameChecker, ViewParams viewParams, ISendEmailManager sendManager,
        DialogHelper dialogHelper, SecurityManager securityManager)
    {
        _quotingService = quotingService;
        _loggerFactory = loggerFactory;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _viewParams = viewParams;
        _sendManager = sendManager;
        _dialogHelper = dialogHelper;
        _securityManager = securityManager;
    }
}

/*
 * Produces the address a call-panel view loads, built during initialization from the configured
 * web portal base URL. It first asks the auth service for a handoff code. If one comes back, the
 * address points at the handoff page with the code escaped into the query string; otherwise it
 * points at the plain call-panel page. With no portal URL configured, the address stays
 * about:blank.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Call
{
    public class CallPanelWidgetViewModel : BaseViewModel
    {
        private const string CallPanelPath = "call-panel";
        private const string HandoffPath = "call-panel-handoff";

        private readonly AuthService _authService;
        private readonly IAppConfig _appConfig;
        private string _callPanelUrl = "about:blank";

        public CallPanelWidgetViewModel(AuthService authService,
                                        IAppConfig appConfig,
                                        NavigationManager navigationManager,
                                        Messenger messenger,
                                        ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
            _authService = authService;
            _appConfig = appConfig;
        }

        public string CallPanelUrl
        {
            get { return _callPanelUrl; }
            set { _callPanelUrl = value; RaisePropertyChanged(() => CallPanelUrl); }
        }

        protected override async Task<bool> InitializeInternal()
        {
            CallPanelUrl = await BuildUrlAsync();
            return await base.InitializeInternal();
        }

        private async Task<string> BuildUrlAsync()
        {
            // Trailing slashes are trimmed so the join below gives exactly one slash, e.g.
            // "portal/" becomes "portal" and then "portal/call-panel".
            string host = (_appConfig.BaseWebPortalUrl ?? string.Empty).TrimEnd('/');
            if (string.IsNullOrEmpty(host))
            {
                return "about:blank";
            }

            try
            {
                // A blank code or any exception from the auth call falls back to the plain page,
                // so a failed handoff still yields a usable address.
                string code = (await _authService.CreateHandoffCodeAsync())?.Code;
                if (!string.IsNullOrWhiteSpace(code))
                {
                    return $"{host}/{HandoffPath}?code={System.Uri.EscapeDataString(code)}";
                }
            }
            catch
            {
                // Fall through to the bare URL.
            }
            return host + "/" + CallPanelPath;
        }
    }
}

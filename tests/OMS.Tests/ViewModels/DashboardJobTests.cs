/*
 * Follows the onboarding packaging rules tile to the request its detail panel sends. The block's
 * private GetPanelParams supplies the filter function the tile carries. The panel is given a
 * DashboardService over the test client, and its InitData is invoked with the tile and a value
 * type. HttpTest answers with an empty list and logs the single call, whose JSON body is then
 * checked.
 */
using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Enums.Onboarding;
using OMS.Models.Shared.OnboardingPlan;
using OMS.Remote.Services;
using OMS.Tests.Remote;
using OMS.ViewModels.Dashboard.Onboarding;
using OMS.ViewModels.Dashboard.Onboarding.DetailedPanels;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The dashboard's jobs followed from a tile to the server call, against Flurl's HttpTest (no server). The view models'
/// constructors need WPF, which does not load here, so they are laid without them.
/// </summary>
public class DashboardJobTests : IDisposable
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
    private readonly HttpTest _http = new();

    public DashboardJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public async Task Onboarding_packaging_rules_detail_asks_for_the_items_with_packaging_rules()
    {
        var block = LaidViewModels.Lay<OnboardingBlockViewModel>();
        // Indexing the map by ItemsPackagingRules throws KeyNotFoundException if the block offers
        // no panel for that plan type.
        var panels = (Dictionary<OnboardingPlanType, DashboardOnboardingDetailPanelParamsModel>)typeof(OnboardingBlockViewModel).GetMethod("GetPanelParams", Hidden)!.Invoke(block, null)!;
        var tile = LaidViewModels.Lay<OnboardingItemViewModel>();
        tile.Item = new OnboardingPlanDto { Type = OnboardingPlanType.ItemsPackagingRules, Category = OnboardingCategory.Items };
        tile.FilterFunction = panels[OnboardingPlanType.ItemsPackagingRules].FilterFunction;
        var panel = LaidViewModels.Lay<DashboardOnboardingDetailPanelViewModel>();
        typeof(DashboardOnboardingDetailPanelViewModel).GetField("_dashboardService", Hidden)!.SetValue(panel, new DashboardService(RemoteServiceTests.Client("DashboardJobTests")));
        _http.RespondWith("{\"List\":[]}");

        // DeclaredOnly selects the panel's own InitData. The outer array is Invoke's argument
        // list, so InitData receives one object[] holding the tile and the value type.
        await (Task)typeof(DashboardOnboardingDetailPanelViewModel).GetMethod("InitData", Hidden | BindingFlags.DeclaredOnly)!.Invoke(panel, [new object[] { tile, OnboardingValueType.Valid }])!;

        // Single fails unless exactly one request was sent.
        var body = Assert.Single(_http.CallLog).RequestBody;
        Assert.Contains("\"HasPackagingRules\":true", body);
        // Flags the filter leaves unset are still written, as explicit nulls.
        Assert.Contains("\"HasCustomPrices\":null", body);
    }
}

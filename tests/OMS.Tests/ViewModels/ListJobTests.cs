using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using MireDex.Client.Utils;
using Newtonsoft.Json.Linq;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Tests.Remote;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Dialogs;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The list screens' jobs followed from what their dialogs are handed to the server call, against Flurl's HttpTest (no
/// server). The constructors' parameter types need WPF, which does not load here, so the view models are built without
/// them and their fields laid as the constructors lay them.
/// </summary>
public class ListJobTests : IDisposable
{
    private readonly HttpTest _http = new();

    public ListJobTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public async Task Marking_a_line_searches_the_reasons_of_the_document_type_its_opener_hands()
    {
        _http.RespondWith("{\"List\":[]}");
        // What DocumentTagAttentionController.MarkItemAttentionNeeded hands the dialog: the line as "Id", its document's type as "InputParameter".
        var dialog = Build<MarkAttentionNeededDialogViewModel>(new ViewParams
        {
            ["Id"] = new IdTypeModel(5, BusinessObjectType.SaleOrderItem),
            ["InputParameter"] = BusinessObjectType.SaleOrder
        });
        typeof(MarkAttentionNeededDialogViewModel).GetField("_attentionNeededReasonService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(dialog, new AttentionNeededReasonService(RemoteServiceTests.Client("ListJobTests")));

        await (Task<bool>)typeof(MarkAttentionNeededDialogViewModel).GetMethod("SearchAttentionNeededReasonsByName", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(dialog, [new SearchFilterModel { Search = "late", Skip = 0, Take = 20 }])!;

        var call = Assert.Single(_http.CallLog);
        Assert.EndsWith("/Search", call.Request.Url.Path);
        Assert.Equal((long)BusinessObjectType.SaleOrder, (long)JObject.Parse(call.RequestBody)["BusinessObjectType"]!);
    }

    private static T Build<T>(ViewParams viewParams) where T : ValidationViewModel
    {
        var viewModel = LaidViewModels.Lay<T>(viewParams);
        // The constructor reads its view parameters (BaseViewModel's InitViewParams).
        typeof(T).GetMethod("InitViewParamsInternal", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(viewModel, []);
        return viewModel;
    }

}

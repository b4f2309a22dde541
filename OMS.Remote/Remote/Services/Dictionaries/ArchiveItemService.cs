/*
 * Wraps archive-item operations as calls on an HttpApiClient whose root segments the constructor
 * sets. Each method sends its own name through nameof, so renaming one changes the value the
 * client receives. BulkCreate is the exception: it appends "WithResult". Ids are Guids here.
 * CreateByInfo and the upload-status call copy their list reply with ToList, while Search hands
 * back the reply's List itself.
 */
using System.IO;
using OMS.Core.Base;
using Flurl.Http;
using OMS.Models.Shared.ArchiveItem.Save;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.ArchiveItem.CreateNewArchiveItem.Params;

namespace OMS.Remote.Services.Dictionaries
{
    public class ArchiveItemService : ISearchService<ArchiveItemDto, ArchiveItemFilter>
    {
        private readonly HttpApiClient _httpClient;

        public ArchiveItemService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Dictionaries", "ArchiveItem");
        }

        public async Task<IList<ArchiveItemDto>> Search(ArchiveItemFilter filter) =>
            (await _httpClient.PostList<ArchiveItemFilter, ArchiveItemDto>(nameof(Search), filter)).List;

        public async Task<ArchiveItemDto> Get(Guid id) =>
            await _httpClient.Get<object, ArchiveItemDto>(nameof(Get), new { id });

        public async Task<bool> Save(ArchiveItemSaveModel model) =>
            await _httpClient.Post<ArchiveItemSaveModel, bool>(nameof(Save), model);

        /// <summary>
        /// Each Guid becomes a UIdModel in a new list, and the cast to IList&lt;UIdModel&gt; holds
        /// because List&lt;T&gt; implements that interface. A null ids throws from Select before
        /// any request is sent, and an empty ids posts an empty Models list.
        /// </summary>
        public async Task<bool> Delete(List<Guid> ids) =>
            await _httpClient.Post<UidListModel, bool>(nameof(Delete), new UidListModel { Models = (IList<UIdModel>)ids.Select(x => new UIdModel(x)).ToList() });

        public async Task<bool> IsNameUnique(Guid? id, string name) =>
            await _httpClient.Get<object, bool>(nameof(IsNameUnique), new { id, name });

        /// <summary>
        /// Posts the whole info list as one body and returns the reply's ArchiveItemInfo list
        /// copied with ToList. A null reply or List throws here.
        /// </summary>
        public async Task<IList<ArchiveItemInfo>> CreateByInfo(IList<ArchiveItemInfo> infos) =>
            (await _httpClient.PostList<IList<ArchiveItemInfo>, ArchiveItemInfo>(nameof(CreateByInfo), infos)).List.ToList();

        /// <summary>
        /// The endpoint value is BulkCreate plus the "WithResult" suffix, so the method name alone
        /// does not match what is sent.
        /// </summary>
        public async Task<BulkCreateArchiveItemsResult> BulkCreate(BulkCreateArchiveItemsProgressBarModel models) =>
            await _httpClient.Post<BulkCreateArchiveItemsProgressBarModel, BulkCreateArchiveItemsResult>(nameof(BulkCreate) + "WithResult", models);

        /// <summary>
        /// Sends an import spreadsheet to the server; the answer is the path the server keeps it
        /// under.
        /// </summary>
        public async Task<string> UploadExcelFile(string fileName, Stream file) =>
            await _httpClient.PostMultipartAsync<object, string>(nameof(UploadExcelFile), new { FileName = fileName }, "model", file);

        /// <summary>
        /// The rows of an uploaded spreadsheet as the server imported them (Error marks a row it
        /// could not import); with waitForCompletion the server answers when the import is done.
        /// </summary>
        public async Task<IList<ArchiveItemInfo>> GetUploadArchiveItemStatus(string filePath, bool waitForCompletion) =>
            (await _httpClient.PostList<object, ArchiveItemInfo>(nameof(GetUploadArchiveItemStatus), new { filePath, waitForCompletion })).List.ToList();
    }
}

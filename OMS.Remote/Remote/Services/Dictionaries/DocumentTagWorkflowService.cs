/*
 * Wraps two tag workflow calls on the same Dictionaries/DocumentTag root that DocumentTagService
 * uses. Each posts its model and returns the server's reply.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.DocumentTag;

namespace OMS.Remote.Services.Dictionaries
{
    public class DocumentTagWorkflowService
    {
        private readonly HttpApiClient _httpClient;

        public DocumentTagWorkflowService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "DocumentTag");
        }

        public async Task<bool> AssignTag(AssignDocumentTagModel model)
            => await _httpClient.Post<AssignDocumentTagModel, bool>("AssignTag", model);
        
        /// <summary>
        /// The reply is read as a whole IList&lt;NameDto&gt; through Post, not taken from a List
        /// property as PostList results are.
        /// </summary>
        public async Task<IList<NameDto>> LoadLinkedTagTasks(LoadLinkedTagTasksModel model)
            => await _httpClient.Post<LoadLinkedTagTasksModel, IList<NameDto>>("LoadLinkedTagTasks", model);
    }
}

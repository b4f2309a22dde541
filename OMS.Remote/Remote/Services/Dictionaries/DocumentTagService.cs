/*
 * Remote calls for the document tag dictionary and for assigning tags. Assignment takes two calls:
 * RememberAssignment stores a model in a static field shared by every instance. A later
 * SetTagToBusinessObject takes that model, fills in the target ids and type, and posts it to
 * AssignTag. All other methods are single requests rooted at Dictionaries/DocumentTag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries
{
    public class DocumentTagService : ISearchService<DocumentTagDto, DocumentTagFilter>
    {
        private readonly HttpApiClient _httpClient;
        public DocumentTagService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Dictionaries", "DocumentTag");
        }

        /// <summary>
        /// This field is static, so a model remembered through any instance is seen by all of them.
        /// It holds at most one pending model, and a second RememberAssignment before use replaces
        /// the first.
        /// </summary>
        private static OMS.Models.Shared.DocumentTag.AssignDocumentTagModel _pendingAssignment;

        /// <summary>
        /// Remembers the tag the assign-tag dialog confirmed, for the SetTagToBusinessObject call
        /// that follows it.
        /// </summary>
        public static void RememberAssignment(OMS.Models.Shared.DocumentTag.AssignDocumentTagModel assignment)
        {
            _pendingAssignment = assignment;
        }

        /// <summary>
        /// Assigns the tag confirmed in the assign-tag dialog (RememberAssignment) to the objects
        /// and forgets it; with none confirmed nothing is assigned and false is returned.
        /// </summary>
        public async Task<bool> SetTagToBusinessObject(IList<long> ids, BusinessObjectType businessObjectType)
        {
            // Exchange reads and clears the field in one atomic step. Of two concurrent calls,
            // only one gets the model and the other returns false.
            var assignment = System.Threading.Interlocked.Exchange(ref _pendingAssignment, null);
            if (assignment == null)
            {
                return false;
            }

            // These lines overwrite any ids and type the remembered model already held with the
            // arguments of this call.
            assignment.EntityIds = ids;
            assignment.EntityType = businessObjectType;

            // The model has already been cleared from the field, so it is not kept if this post
            // fails. RememberAssignment must run again before another attempt.
            return await _httpClient.Post<OMS.Models.Shared.DocumentTag.AssignDocumentTagModel, bool>("AssignTag", assignment);
        }

        public async Task<DocumentTagDto> Get(long id)
            => await _httpClient.Get<object, DocumentTagDto>("Get", new
                {
                    id
                });

        public async Task<DocumentTagDto> Save(DocumentTagDto model)
            => await _httpClient.Post<DocumentTagDto, DocumentTagDto>("Save", model);

        /// <summary>
        /// Sends the whole tag DTO and returns the conflicts from the reply's List.
        /// </summary>
        public async Task<IList<DocumentTagCarryForwardConflictDto>> CheckCarryForwardConflicts(DocumentTagDto model)
            => (await _httpClient.PostList<DocumentTagDto, DocumentTagCarryForwardConflictDto>("CheckCarryForwardConflicts", model)).List;

        public async Task<IList<NameDto>> SearchByName(DocumentTagFilter filter)
            => (await _httpClient.PostList<DocumentTagFilter, NameDto>("SearchByName", filter)).List;

        public async Task<IList<DocumentTagDto>> Search(DocumentTagFilter filter)
            => (await _httpClient.PostList<DocumentTagFilter, DocumentTagDto>("Search", filter)).List;

        public async Task<IList<DocumentTagDto>> FindSettingsTags(DocumentTagSettings settings)
            => (await _httpClient.PostList<DocumentTagSettings, DocumentTagDto>("FindSettingsTags", settings)).List;

        public async Task<IList<DocumentTagDto>> LoadByIds(IList<long> ids)
            => (await _httpClient.PostList<IdsModel, DocumentTagDto>("LoadByIds", new(ids))).List;

        public async Task<IList<DocumentTagDto>> GetAll(BusinessObjectType businessObjectType)
            => (await _httpClient.GetList<object, DocumentTagDto>("GetAll", new { businessObjectType })).List.ToList();

        /// <summary>
        /// The business object type is sent as a third query value alongside id and name.
        /// </summary>
        public async Task<bool> NameUnique(long? id, string name, BusinessObjectType businessObjectType)
            => await _httpClient.Get<object, bool>("NameUnique", new
                {
                    id,
                    name,
                    businessObjectType
                });

        public async Task<bool> IsInUse(long id)
            => await _httpClient.Get<object, bool>("IsInUse", new
                {
                    id
                });

        /// <summary>
        /// The action name is "CarrierGroupsUsingTag", without the Get prefix the method name has.
        /// </summary>
        public async Task<IList<string>> GetCarrierGroupsUsingTag(long id)
            => await _httpClient.Get<object, IList<string>>("CarrierGroupsUsingTag", new
                {
                    id
                });
        /// <summary>
        /// Delete maps to the "DeleteById" action and posts the id as an IdModel.
        /// </summary>
        public async Task<bool> Delete(long id)
            => await _httpClient.Post<IdModel, bool>("DeleteById", new ()
                {
                    Id = id
                });
    }
}

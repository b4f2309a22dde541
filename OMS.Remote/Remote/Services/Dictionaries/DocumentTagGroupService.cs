/*
 * Loads the document tag groups for one business object type with a single GET rooted at
 * Dictionaries/DocumentTagGroup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries
{
    public class DocumentTagGroupService
    {
        private readonly HttpApiClient _httpClient;
        public DocumentTagGroupService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "DocumentTagGroup");
        }

        /// <summary>
        /// The enum is sent as the businessObjectType query value, and the reply List is copied
        /// with ToList.
        /// </summary>
        public async Task<IList<DocumentTagGroupDto>> GetAll(BusinessObjectType businessObjectType)
            => (await _httpClient.GetList<object, DocumentTagGroupDto>("GetAll", new { businessObjectType })).List.ToList();
    }
}

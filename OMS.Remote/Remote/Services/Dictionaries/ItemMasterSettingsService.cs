/*
 * Client-side wrapper for item master settings under Dictionaries/ItemMasterSetting. It loads one
 * setting by id, searches settings with a posted filter, and asks the server to build an item
 * description text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.ItemMasterSettings;
using OMS.Models.Shared.Filter.Dictionary.ItemMasterSettings;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;

namespace OMS.Remote.Services.Dictionaries;

public class ItemMasterSettingsService : ISearchService<ItemMasterSettingDto, ItemMasterSettingFilter>
{
    private readonly HttpApiClient _httpClient;

    public ItemMasterSettingsService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        httpClient.SetRootSegments("Dictionaries", "ItemMasterSetting");
    }

    public async Task<ItemMasterSettingDto> Get(long id)
    {
        return await _httpClient.Get<object, ItemMasterSettingDto>("Get", new { id });
    }

    public async Task<string> BuildDescription(long? masterSettingId, Dictionary<long, string> fieldValues, Dictionary<long, long?> dictionaryValues)
    {
        // Field values map long keys to text and dictionary values map long keys to a long or
        // null. Both go with the optional setting id in one POST, and the server's string is
        // returned as it is.
        var request = new BuildItemMasterDescriptionModel
        {
            MasterSettingId = masterSettingId,
            FieldValues = fieldValues,
            DictionaryValues = dictionaryValues
        };

        return await _httpClient.Post<BuildItemMasterDescriptionModel, string>("BuildDescription", request);
    }

    public async Task<IList<ItemMasterSettingDto>> Search(ItemMasterSettingFilter filter)
    {
        var response = await _httpClient.PostList<ItemMasterSettingFilter, ItemMasterSettingDto>("Search", filter);

        return response.List;
    }
}

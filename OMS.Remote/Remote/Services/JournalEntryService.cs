/*
 * Sends journal entry reads, deletes and saves to the "JournalEntry" endpoints through the
 * injected HttpApiClient, with one call per method.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.JournalEntry;

namespace OMS.Remote.Services;

public class JournalEntryService
{
    private readonly HttpApiClient _httpClient;
        
    public JournalEntryService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("JournalEntry");
    }

    public async Task<JournalEntryInfoDto> Get(long id)
    {
        return await _httpClient.Get<object, JournalEntryInfoDto>("Get", new { id });
    }

    public async Task<bool> Delete(long id)
    {
        // The id is wrapped in an IdModel and posted as the body, not sent as a query value as in
        // Get.
        return await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = id });
    }

    public async Task<SaveJournalEntryResultModel> SaveJournalEntry(SaveJournalEntryModel model)
    {
        // The method is named SaveJournalEntry, but the action it posts to is "Save".
        return await _httpClient.Post<SaveJournalEntryModel, SaveJournalEntryResultModel>("Save", model);
    }
}

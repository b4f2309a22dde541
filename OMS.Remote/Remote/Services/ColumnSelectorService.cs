/*
 * Loads and saves a user's column layout for a table through the ColumnSelector endpoints,
 * converting between the server's DTOs and the item models the UI uses.
 */
using OMS.Core.Base;
using OMS.Domain.Models;
using OMS.Models.Shared.ColumnSelector;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services;

public class ColumnSelectorService
{
    #region Members

    private readonly HttpApiClient _httpClient;

    #endregion

    #region Constructors

    public ColumnSelectorService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Action names used below are relative to this root segment.
        _httpClient.SetRootSegments("ColumnSelector");
    }

    #endregion

    /// <summary>
    /// A null response becomes an empty list, so callers always get a list back; each DTO is
    /// wrapped in a ColumnSelectorItemModel.
    /// </summary>
    public async Task<IList<ColumnSelectorItemModel>> GetColumns(string tableId, long? userId)
    {
        var columns = (await _httpClient.GetList<object, ColumnSelectorDto>("GetColumns",
            new
            {
                tableId,
                userId
            }))?.List.ToList() ?? new List<ColumnSelectorDto>();

        return columns.Select(x => new ColumnSelectorItemModel(x)).ToList();
    }

    public async Task<bool> SaveList(string tableId, long? userId, IList<ColumnSelectorItemModel> columnSelectors)
    {
        // Only ColumnKey, Show and Index of each item are sent, together with the table and user
        // ids.
        var dto = new ColumnSelectorSaveSettingsDto
        {
            TableId = tableId,
            UserId = userId,
            ColumnSelectorSettings = columnSelectors.Select(x => new ColumnSelectorDto
            {
                ColumnKey = x.ColumnKey,
                Show = x.Show,
                Index = x.Index
            }).ToList()
        };
        
        return await _httpClient.Post<ColumnSelectorSaveSettingsDto, bool>("SaveList", dto);
    }
    
    /// <summary>
    /// Sends only the table id; no user id is included.
    /// </summary>
    public async Task<bool> ResetColumnOrder(string tableId)
    {
        var dto = new ColumnSelectorResetOrderDto
        {
            TableId = tableId,
        };
        
        return await _httpClient.Post<ColumnSelectorResetOrderDto, bool>("ResetColumnOrder", dto);
    }
}

/*
 * Syncs users from UserService into the local repository through the base class's paged loop,
 * using pages of 100. Each page is matched to stored users by remote id, and those users are
 * updated or created, then saved one at a time inside the base transaction. ClearDb deletes every
 * stored user.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.User;
using OMS.Remote.Services.User;

namespace OMS.Core.Offline.SyncAction;

public class UserSyncAction : SyncAction<UserEntity, UserDto>
{
    private readonly IUserRepository _userRepository;

    private readonly UserService _userService;

    public UserSyncAction(IUserRepository userRepository, UserService userService, ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _userRepository = userRepository;
        _userService = userService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.User;

    /// <summary>
    /// Calls SearchDto rather than Search and sets LoadRoles in the filter, along with the update
    /// date and paging values.
    /// </summary>
    protected override async Task<IList<UserDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip) =>
        (await _userService.SearchDto(new UserFilter { UpdatedFrom = lastSyncDate, LoadRoles = true, Skip = skip, Take = Take }))
        .ToList();

    protected override Task<IList<UserEntity>> LoadSyncedEntities(IList<long> ids) => _userRepository.GetByRemoteIds(ids);

    /// <summary>
    /// Saves each entity with SaveInTransaction inside the transaction that Sync opened and returns
    /// the same list.
    /// </summary>
    protected override async Task<IList<UserEntity>> SaveSyncedEntities(IList<UserEntity> entities)
    {
        foreach (var e in entities)
            await _userRepository.SaveInTransaction(e);

        return entities;
    }

    /// <summary>
    /// Copies RemoteId, Name and Email into columns on the stored or new entity, and keeps the full
    /// DTO through SetJson.
    /// </summary>
    protected override UserEntity Map(UserDto model, UserEntity existingEntity)
    {
        existingEntity ??= new UserEntity();
        existingEntity.RemoteId = model.Id;
        existingEntity.Name = model.Name;
        existingEntity.Email = model.Email;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    #region public methods
    public override Task<bool> ClearDb() => _userRepository.DeleteAllData();
    #endregion
}

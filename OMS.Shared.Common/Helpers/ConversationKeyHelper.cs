/*
 * Builds string keys for conversations, so the same entity, user pair or user always maps to the
 * same key. Entity keys embed the enum's integer value and an id, and direct keys sort the two
 * user ids. Self keys are recognised later by their "Self|" prefix.
 */
using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Conversations;

namespace OMS.Shared.Common.Helpers
{
    public class ConversationKeyHelper
    {       
        private const string EntityKindToken = "Entity";
        private const string DirectKindToken = "Direct";
        private const string SelfKindToken = "Self";

        /// <summary>
        /// The numeric id wins when both are given, a Guid is written in "N" format (32 hex digits
        /// without hyphens), and passing neither throws.
        /// </summary>
        public string BuildEntityKey(BusinessObjectType entityType, long? entityId, Guid? entityUid)
        {
            if (entityId.HasValue)
            {
                return $"{(int)entityType}:{entityId.Value}";
            }

            if (entityUid.HasValue)
            {
                return $"{(int)entityType}:{entityUid.Value:N}";
            }

            throw new ArgumentException("An entity conversation needs either an EntityId or an EntityUid.", nameof(entityId));
        }

        public string BuildEntityMainUniquenessKey(BusinessObjectType entityType, long? entityId, Guid? entityUid)
        {
            return $"{EntityKindToken}|{BuildEntityKey(entityType, entityId, entityUid)}|MAIN";
        }

        public string BuildDirectUniquenessKey(long? workspaceId, long firstUserId, long secondUserId)
        {
            // Sorting makes the key the same either way round: users 7 and 3 with a null workspace
            // both give "Direct|0|3-7".
            var minUserId = Math.Min(firstUserId, secondUserId);
            var maxUserId = Math.Max(firstUserId, secondUserId);
            return $"{DirectKindToken}|{workspaceId.GetValueOrDefault()}|{minUserId}-{maxUserId}";
        }

        public string BuildSelfUniquenessKey(long userId)
        {
            return $"{SelfKindToken}|{userId}";
        }

        public bool IsSelfConversation(ConversationKind kind, string uniquenessKey)
        {
            return kind == ConversationKind.Group && IsSelfUniquenessKey(uniquenessKey);
        }

        public bool IsSelfUniquenessKey(string uniquenessKey)
        {
            // This literal prefix must match SelfKindToken plus the "|" separator written by
            // BuildSelfUniquenessKey.
            return uniquenessKey != null && uniquenessKey.StartsWith("Self|", StringComparison.Ordinal);
        }
    }
}

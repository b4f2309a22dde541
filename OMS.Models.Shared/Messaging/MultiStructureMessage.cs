using System;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Messaging
{
    /// <summary>
    /// Envelope for messages between linked systems; Model holds the payload without a type until
    /// it is read as a typed message.
    /// </summary>
    public class MultiStructureMessage
    {
        /// <summary>
        /// Backend assigns the message identity at the transport boundary before Service Bus is invoked.
        /// This lets RelatedSystem reject duplicate deliveries of the same logical event without inferring
        /// identity from message content.
        /// </summary>
        public Guid? MessageId { get; set; }

        /// <summary>
        /// Version 2 is the lifecycle contract: the message carries a stable ordered identifier, a stable
        /// document id, and propagated load status details in the model.
        /// </summary>
        public const int LifecycleContractVersion = 2;
        /// <summary>
        /// Id of the business object the message is about, not the message identity.
        /// </summary>
        public long? Id { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        public MultiStructureMessageActionType Action { get; set; }
        
        /// <summary>
        /// Set to LifecycleContractVersion (2) by senders of the lifecycle contract; an older
        /// sender leaves 0.
        /// </summary>
        public int ContractVersion { get; set; }

        public object Model { get; set; }
        public string SenderName { get; set; }

        /// <summary>
        /// Backend business time for replay-safe UI state. RelatedSystem stamps its own processing time
        /// when writing the received value into OrderRegistry.
        /// </summary>
        public DateTime? OccurredAt { get; set; }
    }

    /// <summary>
    /// Typed view of an envelope; the payload is read as TParam from JSON.
    /// </summary>
    public class MultiStructureMessage<TParam> : MultiStructureMessage where TParam : MultiStructureMessageModel
    {
        public MultiStructureMessage(MultiStructureMessage model)
        {
            Id = model.Id;
            BusinessObjectType = model.BusinessObjectType;
            Action = model.Action;
            MessageId = model.MessageId;
            ContractVersion = model.ContractVersion;
            OccurredAt = model.OccurredAt;
            // Model must not be null and its ToString must give JSON, as a parsed JSON object
            // does; anything else fails to deserialize. SenderName is not copied from the
            // envelope.
            this.ActionModel = JsonConvert.DeserializeObject<TParam>(model.Model.ToString());
        }

        public TParam ActionModel { get; set; }
    }

    /// <summary>
    /// Base for message payloads; Route names where each payload type is dispatched.
    /// </summary>
    public abstract class MultiStructureMessageModel
    {
        public abstract string SenderName { get; set; }
        public abstract string Route { get; }
    }
}

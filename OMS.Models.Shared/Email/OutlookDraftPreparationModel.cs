/*
 * Carries only the Guid token that identifies an Outlook draft.
 */
using System;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Email
{
    public class OutlookDraftPreparationModel
    {
        public Guid Token { get; set; }
    }
}

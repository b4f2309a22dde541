/*
 * Ids of saved e-mails; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Email
{
    public class SaveEmailsResultModel
    {
        public IList<long> EmailIds { get; set; } = new List<long>();
    }
}

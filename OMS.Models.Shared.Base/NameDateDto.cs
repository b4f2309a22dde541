/*
 * Name entry with an optional date.
 */
using System;

namespace OMS.Models.Shared.Base
{
    public class NameDateDto : NameDto
    {
        public DateTime? Date { get; set; }
    }
}

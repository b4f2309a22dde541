/*
 * BaseDto extended with an optional date alongside the id.
 */
using System;

namespace OMS.Models.Shared.Base
{
    public class IdDateDto : BaseDto
    {   
        public DateTime? Date { get; set; }
    }
}

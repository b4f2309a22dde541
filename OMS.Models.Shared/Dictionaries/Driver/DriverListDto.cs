/*
 * List row for a driver: user name, inactive flag and last update time, without the user id.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Dictionaries.Driver
{
    public class DriverListDto : NameDto
    {
        public string UserName { get; set; }

        public bool IsInactive { get; set; }

        public DateTime? UpdateDate { get; set; }
    }
}

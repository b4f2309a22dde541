/*
 * Describes a print station by id and name, its online flag, and the optional user who registered
 * it.
 */
using System;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared
{
    public class PrintStationDto
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsOnline { get; set; }

        public long? RegisteredByUserId { get; set; }
        public string RegisteredByUserName { get; set; }
    }
}

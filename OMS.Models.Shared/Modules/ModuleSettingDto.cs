/*
 * Module setting keyed by ModuleType. It holds an enabled flag, a separate was-in-use flag and an
 * optional update date.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Modules;

namespace OMS.Models.Shared.Modules
{
    public class ModuleSettingDto : BaseDto
    {
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
        public bool WasInUse { get; set; }
        public ModuleType ModuleType { get; set; }
        public DateTime? UpdateDate { get; set; }
    }
}

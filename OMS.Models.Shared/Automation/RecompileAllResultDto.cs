/*
 * Sorts rule Guids into recompiled and cleared lists and pairs each failure with a reason; all
 * three lists start empty.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Automation
{
    public class RecompileAllResultDto
    {
        public IList<Guid> Recompiled { get; set; } = new List<Guid>();

        public IList<Guid> Cleared { get; set; } = new List<Guid>();

        public IList<RecompileFailureDto> Failed { get; set; } = new List<RecompileFailureDto>();
    }
}

/*
 * Names the surface whose task presentation is reset; it is nullable.
 */
namespace OMS.Models.Shared.ColumnSelector;

using OMS.Shared.Common.Enums;

public class ResetUserTaskPresentationDto
{
    public CrmCompanySurface? Surface { get; set; }
}

/*
 * Wraps a CustomReportDto with a strongly typed sub-type; the copy constructor takes Id, Name,
 * Description, ReportType and ReportSubType from the source and reinterprets the int sub-type as
 * TEnum.
 */
using System.Runtime.CompilerServices;

namespace OMS.Models.Shared.Reports
{
    public class CustomReportDtoEx<TEnum> : CustomReportDto
    where TEnum : struct, Enum
    {
        public CustomReportDtoEx()
        {
        }

        public CustomReportDtoEx(CustomReportDto dto)
        {
            this.Id = dto.Id;
            this.Name = dto.Name;
            this.Description = dto.Description;
            this.ReportType = dto.ReportType;
            this.ReportSubType = dto.ReportSubType;
            // With no sub-type, SubReportTypeEx keeps default(TEnum), the zero value.
            if (this.ReportSubType.HasValue)
            {
                // Unsafe.BitCast needs TEnum to be the same size as int and throws otherwise;
                // sub-type 2 becomes the TEnum value 2.
                this.SubReportTypeEx = Unsafe.BitCast<int, TEnum>(this.ReportSubType.Value);
            }
        }

        public TEnum SubReportTypeEx { get; set; }
    }
}

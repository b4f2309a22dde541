using System.Collections.Generic;
using OMS.Models.Shared.ExcelModels;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.ExcelModels;

namespace OMS.Models.Shared
{
    /// <summary>
    /// Result of a spreadsheet import, with the headers kept so the raw result can be mapped.
    /// </summary>
    public class BuildExcelResultAfterImportModel
    {
        /// <summary>
        /// Header settings are needed for mapping purposes
        /// </summary>
        public IList<BuildExcelPropertyModel> Headers { get; set; }
        /// <summary>
        /// This value is needed for mapping to a concrete object type
        /// </summary>
        public object ImportResult { get; set; }
        /// <summary>
        /// This value is needed for raw Excel result processing
        /// </summary>
        public IList<ExcelResultAfterImportInfo> ImportResultInfo { get; set; }
        public ExcelUploadObjectType ExcelType { get; set; }
    }
}

/*
 * Generic upload payload: the parsed rows of type T and the list of fields the upload requires.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Models.ExcelModels;

namespace OMS.Models.Shared.ExcelModels
{
    public class UploadExcelModel<T> where T : class
    {
        public IList<T> Items { get; set; }
        public IList<ExcelPropertyTypeShort> RequiredFields { get; set; }
    }
}

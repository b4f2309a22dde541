/*
 * Reports the outcome of an Excel upload for one object type, with an error message, a base error
 * message and an untyped ImportResult.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.ImportMessage
{
    public class ImportMessageModel : NameDto
    {
        public string ErrorMessage { get; set; }

        public string BaseErrorMessage { get; set; }

        public ExcelUploadObjectType Type { get; set; }

        public object ImportResult { get; set; }
    }
}

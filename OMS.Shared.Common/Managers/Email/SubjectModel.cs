/*
 * Holds the document type and number for an email subject and looks up the type's display name,
 * throwing when there is none.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;

namespace OMS.Shared.Common.Managers.Email
{
  public class SubjectModel
  {
    public long? Id { get; set; }
    public BusinessObjectType DocumentType { get; set; }

    public string GetDocumentTypeName()
    {
      var name = AttributeHelper.GetName<BusinessObjectType>(DocumentType);
      // A missing name throws instead of producing a subject with empty brackets.
      if (string.IsNullOrEmpty(name)) {
        throw new System.NotSupportedException(DocumentType.ToString());
      }
      return name;
    }
  }

  public class SubjectVerificationModel : SubjectModel
  {
    public bool IsSupported { get; set; }
  }
}

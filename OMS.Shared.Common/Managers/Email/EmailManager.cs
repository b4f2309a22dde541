/*
 * Builds email subject and body text from small models; the public methods hand off to protected
 * virtual ones, so a subclass can change the template or the formatting.
 */
namespace OMS.Shared.Common.Managers.Email
{
  using Helpers;

  public class EmailManager
  {
    public virtual string SubjectTemplate
    {
      get
      {
        return "New incoming [{0}] with number: {1}";
      }
    }

    public string GenerateSubject(SubjectModel model)
    {
      return GenerateSubjectInternal(model);
    }

    public string GenerateBody(BodyModel model)
    {
      return GenerateBodyInternal(model);
    }

    protected virtual string GenerateSubjectInternal(SubjectModel model)
    {
      // A null Id formats as empty text, and a document type with no name throws
      // NotSupportedException.
      return string.Format(SubjectTemplate, model.GetDocumentTypeName(), model.Id);
    }

    protected virtual string GenerateBodyInternal(BodyModel model)
    {
      return model.Body;
    }
  }
}

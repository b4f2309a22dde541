/*
 * Wraps one carry-forward link from a document tag DTO as a read-only row, copying the related
 * tag, its business object type and the direction once in the constructor and formatting them into
 * a localized description line.
 */
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;

namespace OMS.ViewModels.Dictionary.DocumentTag
{
	public class CarryForwardLinkModel 
	{
		#region .ctor

		public CarryForwardLinkModel(DocumentTagCarryForwardLinkDto link)
		{
			RelatedDocumentTagId = link.RelatedDocumentTagId;
			RelatedTagName = link.RelatedTagName;
			RelatedBusinessObjectType = link.RelatedBusinessObjectType;
            Direction = link.Direction;
        }

        #endregion
        #region Properties

        public long RelatedDocumentTagId { get; }
		public string RelatedTagName { get; }
		public BusinessObjectType RelatedBusinessObjectType { get; }
		public DocumentTagCarryForwardDirection Direction { get; }

        /// <summary>
        /// Fills the resource format with the direction name, the related type name and the tag
        /// name, in that order.
        /// </summary>
        public string Description => string.Format(
			OMS.Resources.Dictionary.l_CarryForwardLinkRow,
            Direction.GetName(),
			RelatedBusinessObjectType.GetName(),
			RelatedTagName);
		
		#endregion
	}
}

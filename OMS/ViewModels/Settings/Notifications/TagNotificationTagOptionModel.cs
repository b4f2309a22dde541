using OMS.Models.Shared.Dictionaries.DocumentTag;

namespace OMS.ViewModels.Settings.Notifications
{
	/// <summary>Tag option for the rule editor, flagged when the tag is already in use.</summary>
	public class TagNotificationTagOptionModel
	{
		public TagNotificationTagOptionModel(DocumentTagDto tag, bool isInUse)
		{
			Tag = tag;
			IsInUse = isInUse;
		}

		public DocumentTagDto Tag { get; }

		/// <summary>
		/// Name and Id are null when Tag is null.
		/// </summary>
		public string Name => Tag?.Name;

		public long? Id => Tag?.Id;

		public bool IsInUse { get; }
	}
}

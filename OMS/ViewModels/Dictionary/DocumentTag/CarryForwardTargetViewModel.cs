/*
 * Bindable row for one business object type that a tag can carry forward to, holding whether the
 * user has selected it and which tag, if any, is already linked there.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;

namespace OMS.ViewModels.Dictionary.DocumentTag
{
	public class CarryForwardTargetViewModel : NotificationObject
	{
        #region Private members

		private bool _isSelected;
		private long? _linkedTagId;
		private string _linkedTagName;

        #endregion
        #region Properties

        public BusinessObjectType TargetType { get; init; }

		public string DisplayName => TargetType.GetName();
		public long? LinkedTagId
		{
			get => _linkedTagId;
			// HasLinkedTag is derived from LinkedTagId, so it is raised here too; a null id makes
			// it false.
			set { _linkedTagId = value; RaisePropertyChanged(() => LinkedTagId); RaisePropertyChanged(() => HasLinkedTag); }
		}
		public string LinkedTagName
		{
			get => _linkedTagName;
			set { _linkedTagName = value; RaisePropertyChanged(() => LinkedTagName); }
		}
		public bool HasLinkedTag => LinkedTagId != null;
		public bool IsSelected
		{
			get => _isSelected;
			set { _isSelected = value; RaisePropertyChanged(() => IsSelected); }
		}

        #endregion
    }
}

/*
 * Base for detail panels that show an attachment list for the current record. Derived panels
 * supply the source type, source id, optional linked sources and a read-only flag. SyncAttachments
 * pushes these into the attachment list view model, then re-announces HideAttachments. The attach
 * command is enabled only while a source id exists. Destroying the panel destroys the list and
 * drops the reference to it.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Files;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Core.Base
{
    public abstract class QuickViewAttachmentsPanelViewModel<T>: DetailedPanelViewModel<T>
    {

        #region Constructor

        protected QuickViewAttachmentsPanelViewModel(IValidationManager validationManager,
                                                    ViewParams viewParams,
                                                    NavigationManager navigationManager,
                                                    Messenger messenger, 
                                                    AttachFilesListViewModel attachFilesListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            AttachFilesList = attachFilesListViewModel;
        }

        #endregion

        #region Props

        /// <summary>
        /// Together with AttachmentsSourceId, this tells the attachment list which record's files
        /// to show.
        /// </summary>
        protected abstract StorageSourceType AttachmentsSourceType { get; }
        protected abstract long? AttachmentsSourceId { get; }
        /// <summary>
        /// Null by default. Derived panels may add linked sources.
        /// </summary>
        protected virtual LinkedAttachmentSourceModel[] AttachmentsLinkedSources => null;
        protected virtual bool AttachmentsReadOnly => false;

        public AttachFilesListViewModel AttachFilesList { get; private set;}
        /// <summary>
        /// Computed with no setter. SyncAttachments raises its notification after the id may have
        /// changed.
        /// </summary>
        public bool HideAttachments => !AttachmentsSourceId.HasValue;

        #endregion

        #region Commands

        public SimpleAsyncDelegateCommand AttachFilesCommand => GetAsyncCommand(() => AttachFilesCommand, ShowAttachments, CanShowAttachments);
        
        #endregion

        #region Methods

        /// <summary>
        /// Re-points the list at whatever the abstract properties return at call time. After
        /// DestroyInternal the list is null and this method returns at once.
        /// </summary>
        protected async Task SyncAttachments()
        {
            if (AttachFilesList == null)
                return;
            // The read-only flag is set before PointAt, so the list already has it when it
            // re-points.
            AttachFilesList.IsReadOnly = AttachmentsReadOnly;
            await AttachFilesList.PointAt(AttachmentsSourceId, AttachmentsSourceType, AttachmentsLinkedSources);
            RaisePropertyChanged(() => HideAttachments, fireOnChanging: false);
        }

        protected override void DestroyInternal()
        {
            AttachFilesList?.Destroy();
            // Nulled so that a later SyncAttachments call exits early.
            AttachFilesList = null;
            base.DestroyInternal();
        }

        #endregion

        #region Commands Actions

        private Task ShowAttachments() => AttachFilesList.ShowAsync();
        
        /// <summary>
        /// Same condition as HideAttachments, inverted.
        /// </summary>
        private bool CanShowAttachments() => AttachmentsSourceId.HasValue;

        
        #endregion
    }
}

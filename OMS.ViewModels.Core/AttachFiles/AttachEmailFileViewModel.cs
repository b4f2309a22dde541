/*
 * Extends the file-attachment view model with the id, subject and date of an email, adding no
 * behaviour of its own. Every dependency goes straight to the base constructor, and each new
 * property stores its value through SetProperty so that bound views can be notified of changes.
 */
using System;



using MireDex.Client.Utils;



using OMS.Remote.Services;

using OMS.Utils.Helpers;

using OMS.Utils.Helpers.Messenger;

using OMS.ViewModels.Core.Navigation;

using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.AttachFiles

{

	public class AttachEmailFileViewModel : AttachFileViewModel
	{
		private long _emailId;
		private string _emailSubject;
		private DateTime _emailDate;

		public AttachEmailFileViewModel(IValidationManager validationManager, FileStorageService fileStorageService, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager, UniqueFileNameChecker uniqueFileNameChecker)

			: base(validationManager, fileStorageService, viewParams, messenger, navigationManager, uniqueFileNameChecker)

		{
		}

		public long EmailId
		{
			get => _emailId;
			set => SetProperty(() => this.EmailId, ref _emailId, value);
		}

		public string EmailSubject
		{
			get => _emailSubject;
			set => SetProperty(() => this.EmailSubject, ref _emailSubject, value);
		}

		public DateTime EmailDate
		{
			get => _emailDate;
			set => SetProperty(() => this.EmailDate, ref _emailDate, value);
		}
	}

}

/*
 * Dialog view model for picking one file from disk and tagging it with a document type.
 * AttachNewFileCommand opens the system file dialog, and a confirmed choice goes through
 * AttachFile, which builds a FileModel holding the path, file name and size. Saving is allowed
 * only once a path exists. Save then copies the chosen Type onto the model and closes the window
 * with that model as its result.
 */
using System.IO;

using System.Threading.Tasks;

using MireDex.Client.Commands;

using MireDex.Client.Utils;



using Microsoft.Win32;



using OMS.Models.Shared.Storage;

using OMS.Shared.Common.Enums.Storage;

using OMS.Utils.Helpers;

using OMS.Utils.Helpers.Messenger;

using OMS.View.Core.Models;

using OMS.View.Core.UserControls.Base;

using OMS.ViewModels.Core.Base;

using OMS.ViewModels.Core.Helpers;

using OMS.ViewModels.Core.Navigation;

using OMS.ViewModels.Core.Validation;



namespace OMS.ViewModels.Core.AttachFiles

{

	public class AttachFileDialogViewModel : EditViewModel
	{
		private readonly NavigationManager _navigationManager;
		private readonly MessageDialog _messageDialog;
		private AttachmentDocumentType _type;
		private FileModel _fileModel;

		public AttachFileDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, MessageDialog messageDialog)

			: base(validationManager, viewParams, navigationManager, messenger)

		{
			_navigationManager = navigationManager;
			_messageDialog = messageDialog;
		}

		public DelegateCommand AttachNewFileCommand => GetCommand(() => AttachNewFileCommand, AttachNewFile);



		public AttachmentDocumentType Type
		{
			get => _type;
			set => SetProperty(() => this.Type, ref _type, value);
		}

		public FileModel FileModel
		{
			get => _fileModel;
			set
			{
				// FileName is derived from FileModel, so its change notice is raised only when
				// SetProperty reports that the model was actually replaced.
				if (SetProperty(() => this.FileModel, ref _fileModel, value))
					RaisePropertyChanged(() => this.FileName);
			}
		}

		public string FileName => FileModel?.OriginalFileName;

		private void AttachNewFile()

		{

			var openFileDialog = new OpenFileDialog();



			// ShowDialog returns a nullable bool, so comparing to true treats both a cancel
			// (false) and null as no selection.
			if (openFileDialog.ShowDialog() == true) AttachFile(openFileDialog.FileName);

		}



		protected override bool CanSave(BaseChildControl window)

		{
			if (!base.CanSave(window)) return false;
			// Adds to the base checks that a file must be chosen; a null FileModel gives a null
			// path and blocks saving.
			return !(string.IsNullOrEmpty(FileModel?.FilePath));

		}



		protected override Task<bool> Save(BaseChildControl window)

		{
			// Type is copied only at save time, so a type changed after picking the file is still
			// applied.
			FileModel.AttachmentType = Type;
			_navigationManager.CloseWindow(window, new CloseParameter { Result = FileModel });

			return Task.FromResult(true);
		}


		public void AttachFile(string fileName)
		{

			// The size is read from disk when the file is attached; FileInfo.Length throws if the
			// path no longer names an existing file.
			var size = new FileInfo(fileName).Length;

			FileModel = new FileModel

			{

				FilePath = fileName,

				OriginalFileName = Path.GetFileName(fileName),

				FileSize = size

			};

		}

	}
}

/*
 * Downloads the newest installer that VersionsService reports and can run it in place of the
 * running application. Initialization turns auto-install on and starts the download. Progress
 * updates PbValue. On completion the auto-install option is locked, and then either the installer
 * is launched and the application shuts down, or an open-folder button is shown. Closing the
 * window opens Explorer with the downloaded file selected.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using OMS.Remote.Services;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Base;
using MireDex.Client.Utils;

namespace OMS.ViewModels
{
    public class DownloadNewVersionViewModel : EditViewModel
    {
        private readonly VersionsService _versionsService;
        private readonly IGetDownloadFilePathByUrlHelper _getDownloadFilePathByUrlHelper;

        private string _downloadUrl;
        private string _targetPath;

        public DownloadNewVersionViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            VersionsService versionsService,
            IGetDownloadFilePathByUrlHelper getDownloadFilePathByUrlHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _versionsService = versionsService;
            _getDownloadFilePathByUrlHelper = getDownloadFilePathByUrlHelper;
        }

        #region Public Properties

        public bool IsAutoInstall
        {
            get
            {
                return _isAutoInstall;
            }

            set
            {
                _isAutoInstall = value;
                RaisePropertyChanged(() => IsAutoInstall);
            }
        }

        public bool IsAutoInstallEnabled
        {
            get
            {
                return _isAutoInstallEnabled;
            }

            set
            {
                _isAutoInstallEnabled = value;
                RaisePropertyChanged(() => IsAutoInstallEnabled);
            }
        }

        public bool IsOpenFolderBtnVisible
        {
            get
            {
                return _isOpenFolderBtnVisible;
            }

            set
            {
                _isOpenFolderBtnVisible = value;
                RaisePropertyChanged(() => IsOpenFolderBtnVisible);
            }
        }

        /// <summary>
        /// A percentage from 0 to 100, rounded up from the byte counts.
        /// </summary>
        public double PbValue
        {
            get
            {
                return _pbValue;
            }

            set
            {
                _pbValue = value;
                RaisePropertyChanged(() => PbValue);
            }
        }

        #endregion

        #region Protected Methods

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            IsAutoInstall = true;
            IsAutoInstallEnabled = true;
            // DownloadFileAsync returns as soon as the transfer starts, so initialization finishes
            // while bytes are still arriving.
            await StartDownload();

            return true;
        }

        protected override bool CloseWindowInternal()
        {
            // Explorer's /select option opens the folder with the file highlighted. _targetPath
            // stays unset when no download URL was returned.
            Process.Start("explorer.exe", $"/select, \"{_targetPath}\"");
            return true;
        }

        #endregion

        #region Private Methods

        private async Task StartDownload()
        {
            _downloadUrl = await _versionsService.GetLastVersionUri();
            // With no URL nothing else happens: no file, no progress and no completion handling.
            if (string.IsNullOrWhiteSpace(_downloadUrl))
            {
                return;
            }

            _targetPath = _getDownloadFilePathByUrlHelper.GetFilePath(_downloadUrl);

            // Any earlier file at the same path is removed before the new download writes there.
            if (File.Exists(_targetPath))
            {
                File.Delete(_targetPath);
            }

            var client = new WebClient();

            client.DownloadProgressChanged += (s, e) =>
            {
                // The total is not positive when the size is unknown, so progress is set only when
                // it can be computed. 512 of 2048 bytes gives 25, and 1 of 3 gives 33.3, rounded
                // up to 34.
                if (e.TotalBytesToReceive > 0)
                {
                    PbValue = Math.Ceiling(100.0 * e.BytesReceived / e.TotalBytesToReceive);
                }
            };

            client.DownloadFileCompleted += (s, e) =>
            {
                client.Dispose();
                // Disabled before the error check, so the choice is locked even after a failed or
                // cancelled download, and neither button nor install follows such a failure.
                IsAutoInstallEnabled = false;
                if (e.Error != null || e.Cancelled)
                {
                    return;
                }
                if (IsAutoInstall)
                {
                    var installStarted = StartInstall();
                    if (installStarted)
                    {
                        // Shutdown happens only after Process.Start succeeded, so the installer
                        // process is already running.
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        IsOpenFolderBtnVisible = true;
                    }
                }
                else
                {
                    IsOpenFolderBtnVisible = true;
                }
            };

            client.DownloadFileAsync(new Uri(_downloadUrl), _targetPath);
        }

        private bool StartInstall()
        {
            // Refuses anything that is not an existing .msi file. The extension comparison ignores
            // case, so "Setup.MSI" passes.
            if (string.IsNullOrWhiteSpace(_targetPath) || !File.Exists(_targetPath))
            {
                return false;
            }

            if (!string.Equals(Path.GetExtension(_targetPath), ".msi", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // cmd waits for msiexec, which runs in passive mode without a restart, and the &&
            // starts the current executable again only if that step reports success.
            var startInfo = new ProcessStartInfo
            {
                FileName = "cmd.exe",
                Arguments = $"/c start \"\" /wait msiexec.exe /i \"{_targetPath}\" /passive /norestart && start \"\" \"{Process.GetCurrentProcess().MainModule?.FileName}\"",
                UseShellExecute = true,
                CreateNoWindow = false,
                WindowStyle = ProcessWindowStyle.Hidden,
            };

            // Any failure to start the process yields false, so the completion handler shows the
            // open-folder button instead of shutting down.
            try
            {
                Process.Start(startInfo);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Fields

        private bool _isAutoInstall;
        private bool _isAutoInstallEnabled;
        private bool _isOpenFolderBtnVisible;
        private double _pbValue = 0;

        #endregion
    }
}

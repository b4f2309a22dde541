/*
 * Picks the reader for a drop. GetFiles passes the event to each reader in list order and returns
 * the files of the first reader that accepts it.
 */
namespace OMS.Utils.DragAndDrop
{
    using System.Collections.Generic;

    public class DragFilesManager
    {
        #region Public methods

        public DragFilesManager()
        {
            InitFiles();
        }

        public string[] GetFiles(System.Windows.DragEventArgs eventArgs)
        {
            foreach (var file in _files)
            {
                file.Initialize(eventArgs);

                // Order decides ties: RegularDragFile is asked before OutlookDragFile, so a drop
                // both accept is read as a regular one.
                if (file.IsApplied())
                {
                    return file.GetFiles();
                }
            }

            // Null when no reader accepts the drop.
            return null;
        }

        #endregion

        #region Other

        private IList<DragFile> _files;

        private void InitFiles()
        {
            _files = new List<DragFile>
            {
                  new RegularDragFile()
                , new OutlookDragFile()
            };
        }

        #endregion
    }
}

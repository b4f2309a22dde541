/*
 * Reader that accepts any drop carrying text data. GetFiles returns the _files field, which
 * InitializeInternal sets to null on each Initialize.
 */
using System.Windows;

namespace OMS.Utils.DragAndDrop
{
    public class GmailDragFile : DragFile
    {
        #region Public methods

        public GmailDragFile()
        {
        }

        public override bool IsApplied()
        {
            // The false autoConvert argument counts only data stored as text, not data that could
            // be converted to text.
            if (EventArgs.Data.GetDataPresent(DataFormats.Text, false))
            {
                return true;
            }

            return false;
        }

        protected override void InitializeInternal()
        {
            // Reset first so a reused instance does not return the previous drop's files.
            _files = null;

            if (!IsApplied())
            {
                return;
            }

            var mailTo = (string)EventArgs.Data.GetData(DataFormats.Text);
        }

        public override string[] GetFiles()
        {
            return _files;
        }

        #endregion

        #region Other

        private string[] _files;

        #endregion
    }
}

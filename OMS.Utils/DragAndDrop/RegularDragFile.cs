/*
 * Reads plain FileDrop paths from the current drag and caches them in _files, so IsApplied both
 * tests the drag and loads it.
 */
using System;
using System.Windows;

namespace OMS.Utils.DragAndDrop
{
    public class RegularDragFile : DragFile
    {
        private string[] _files;

        public RegularDragFile() : base()
        {
        }
        public override string[] GetFiles()
        {
            return _files;
        }
        /// <summary>
        /// Once _files is set this returns true without reading the data again; a FileDrop value
        /// that is not a string array makes the cast throw, which reports false and leaves _files
        /// unchanged.
        /// </summary>
        public override bool IsApplied()
        {
            if(_files != null)
            {
                return true;
            }
            try
            {
                var data = EventArgs?.Data;
                if(data == null)
                {
                    return false;
                }

                _files = (string[])data.GetData(DataFormats.FileDrop, true);
                if (_files == null)
                {
                    return false;
                }
                return true;

            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Clears the cache so that IsApplied reads the current drag rather than a previous one.
        /// </summary>
        protected override void InitializeInternal()
        {
            _files = null;
            IsApplied();
        }
    }
}

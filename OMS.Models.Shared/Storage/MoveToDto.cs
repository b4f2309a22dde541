/*
 * Move request: file ids and folder ids, with an optional target folder id.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Storage
{
    public class MoveToDto
    {
        public IList<long> FilesIds { get; set; }
        
        public IList<long> FolderIds { get; set; }

        public long? FolderToId { get; set; }
    }
}

/*
 * Describes a stored e-mail file by id, name, size and creation date.
 */
using System;

namespace OMS.Models.Shared.Email
{
    public class EmailFileDto
    {
        public long Id { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public DateTime CreateDate { get; set; }
    }
}

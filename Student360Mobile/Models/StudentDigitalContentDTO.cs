/*
 * Describes one uploaded document tied to a student or family: its type ids and name, file names,
 * description, upload date, extension and MIME type. The file body travels as text in
 * MyFileBase64String. The class has no behaviour.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Student360Mobile.Models
{
    public class StudentDigitalContentDTO
    {
        public int Id
        {
            get; set;
        }

        public int DocumentId
        {
            get; set;
        }

        public int DocumentOwnerId
        {
            get; set;
        }

        public int DocumentTypeId
        {
            get; set;
        }

        public string DocumentType
        {
            get; set;
        }

        public string FileName
        {
            get; set;
        }

        public string OriginalFileName
        {
            get; set;
        }

        public string Description
        {
            get; set;
        }

        public DateTime UploadedDate
        {
            get; set;
        }

        /// <summary>
        /// Base64 uses four characters for every three bytes, so a 3,000-byte file becomes 4,000
        /// characters here.
        /// </summary>
        public string MyFileBase64String
        {
            get; set;
        }

        public string FileExtension
        {
            get; set;
        }

        public string FileType
        {
            get; set;
        }

        public string FormAddedBy
        {
            get; set;
        }

        public string DocumentMimeType
        {
            get; set;
        }

        public int ParentId
        {
            get; set;
        }

        /// <summary>
        /// Family_ID is nullable, so an item with no family stays null rather than 0. ParentId is a
        /// plain int.
        /// </summary>
        public int? Family_ID
        {
            get; set;
        }
    }
}

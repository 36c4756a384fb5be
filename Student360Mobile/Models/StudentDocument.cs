/*
 * Holds one stored document with its metadata and base64 file content. Through IComparable it
 * sorts newest first.
 */
using System;

namespace Student360Mobile.Models
{
    public class StudentDocument : IComparable
    {
        public string CreatedBy
        {
            get; set;
        }

        public DateTime CreatedOn
        {
            get; set;
        }

        public string DocumentFor
        {
            get; set;
        }

        public string DocumentId
        {
            get; set;
        }

        public string DocumentType
        {
            get; set;
        }

        public string FileBase64
        {
            get; set;
        }

        public string FileMimeType
        {
            get; set;
        }

        public string FileName
        {
            get; set;
        }

        public string FileType
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public string Notes
        {
            get; set;
        }

        /// <summary>
        /// Orders by CreatedOn in reverse by comparing the other document's date to this one's. If
        /// this document is newer, the result is negative and it sorts ahead. A null argument
        /// returns 1, which places null entries before any document.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            StudentDocument otherStudentDocument = obj as StudentDocument;
            return otherStudentDocument.CreatedOn.CompareTo(this.CreatedOn);

        }
    }
}

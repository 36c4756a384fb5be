/*
 * Describes one file attached to a course or teacher profile. It holds ids for the file, table,
 * owner, folder and document type, the stored and original names, type, extension, description and
 * attach date. It also holds whether parents may view the file, and the file itself in MyFile as a
 * string.
 */
using System;
using System.Runtime.Serialization;

namespace Student360Mobile.Models
{
    [Serializable]
    public class CourseAndTeacherProfileAttachment
    {
        [DataMember]
        public int FileID { get; set; }
        [DataMember]
        public int TableID { get; set; }
        [DataMember]
        public int DocOwnerID { get; set; }
        [DataMember]
        public int FolderID { get; set; }
        [DataMember]
        public string MyFileName { get; set; }
        [DataMember]
        public string OriginalFileName { get; set; }
        [DataMember]
        public string MyFile { get; set; }
        [DataMember]
        public string FileType { get; set; }
        [DataMember]
        public string FileExtension { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public bool AllowParentToView { get; set; }
        [DataMember]
        public int FormDocType_ID { get; set; }
        [DataMember]
        public DateTime DateAttached { get; set; }

    }
}

/*
 * Models a course or teacher profile as a tree. Each node has a title, content, optional image,
 * sequence, audit fields, its attachments, and a Children list of nested nodes of the same type.
 * Clone makes an independent deep copy by writing the node to JSON with Newtonsoft and reading it
 * back. As a result, the whole subtree, its attachments and its image bytes are copied rather than
 * shared with the source.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Student360Mobile.Models
{
    [Serializable]
    public class CourseAndTeacherProfile
    {

        /// <summary>
        /// Both lists start empty, so a new node can take children and attachments at once without
        /// a null check. A JSON null for either still replaces them with null.
        /// </summary>
        public CourseAndTeacherProfile()
        {
            Children = new List<CourseAndTeacherProfile>();
            ProfileAttachments = new List<CourseAndTeacherProfileAttachment>();
        }
        [DataMember]
        public List<CourseAndTeacherProfile> Children { get; set; }
        [DataMember]
        public int RowId { get; set; }
        [DataMember]
        public int TopicId { get; set; }
        /// <summary>
        /// ParentID is stored on each node, and nothing here keeps it in step with the node's
        /// actual place in a Children list.
        /// </summary>
        [DataMember]
        public int ParentID { get; set; }
        [DataMember]
        public int ProfileContentId { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Content { get; set; }
        /// <summary>
        /// Newtonsoft writes a byte[] as a base64 string, so Clone round-trips the image into a
        /// fresh array.
        /// </summary>
        [DataMember]
        public byte[] Image { get; set; }
        [DataMember]
        public int Sequence { get; set; }
        [DataMember]
        public string Status { get; set; }
        [DataMember]
        public int RecordType { get; set; }
        [DataMember]
        public int MemId { get; set; }
        [DataMember]
        public int SSECID { get; set; }
        [DataMember]
        public int AddedBy { get; set; }
        [DataMember]
        public DateTime AddedOn { get; set; }
        [DataMember]
        public int? LastUpBy { get; set; }
        [DataMember]
        public DateTime? LastUpOn { get; set; }
        [DataMember]
        public int? DelBy { get; set; }
        [DataMember]
        public DateTime? DelOn { get; set; }
        [DataMember]
        public bool DelStatus { get; set; }
        [DataMember]
        public DateTime? DateFromView { get; set; }
        [DataMember]
        public DateTime? DateToView { get; set; }
        [DataMember]
        public List<CourseAndTeacherProfileAttachment> ProfileAttachments { get; set; }

        /// <summary>
        /// The cost grows with the size of the subtree and its image data, since every node is
        /// serialized. A node that appears among its own descendants makes SerializeObject throw
        /// under Newtonsoft's default reference loop handling.
        /// </summary>
        public CourseAndTeacherProfile Clone()
        {
            if (!typeof(CourseAndTeacherProfile).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            if (this == null) { return new CourseAndTeacherProfile() { }; }
            string json = JsonConvert.SerializeObject(this);
            return JsonConvert.DeserializeObject<CourseAndTeacherProfile>(json);
        }

    }
}

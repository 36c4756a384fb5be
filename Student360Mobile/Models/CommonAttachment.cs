/*
 * Describes one attachment in a shared shape: the file as a base64 string with its name and
 * extension, the document type and description, and flags for whether those fields are shown or
 * required. Nothing here enforces the flags or the description length.
 */
namespace Student360Mobile.Models
{
    public class CommonAttachment
    {
        public string DocumentType { get; set; }
        public string FieldDescription { get; set; }
        public bool FieldDescriptionRequired { get; set; }
        public int RowId { get; set; }
        public int RowId2 { get; set; }
        public int DocumentId { get; set; }
        public string FileExtension { get; set; }
        public string FileName { get; set; }
        public string RedirectFrom { get; set; }
        public int FieldDescriptionLength { get; set; }
        public bool ShowDocumentType { get; set; }
        public bool DocumentTypeRequired { get; set; }
        public string DocumentBase64 { get; set; }
    }
}

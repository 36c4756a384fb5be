/*
 * Carries one attachment of a communication log entry. It holds ids tying it to its log and
 * document, the stored and original file names, the description, the upload date and the file
 * content as a base64 string.
 */
namespace Student360Mobile.Models
{
    using System;
    using System.ComponentModel;

    public class CommunicationLogAttachmentDTO : INotifyPropertyChanged
    {
        public int Id { get; set; }
        public int DocumentId { get; set; }
        public int DocumentTypeId { get; set; }
        public int CommunicationLogId { get; set; }
        public string FileName { get; set; }
        public string OriginalFileName { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public DateTime UploadedDate { get; set; }
        public string MyFileBase64String { get; set; }
        public string FileExtension { get; set; }
        public string FileType { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name only when a handler is attached; the null
        /// check keeps it from throwing when none is.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

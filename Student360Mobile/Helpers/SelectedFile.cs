/*
 * Carries one picked file's name, Base64 content, size, MIME type and extension; ShouldAwait
 * defaults to true.
 */
namespace Student360Mobile.Helpers
{
    public class SelectedFile
    {
        public string FileName { get; set; }
        public string FileBase64 { get; set; }
        public double FileSize { get; set; }
        public string MimeType { get; set; }
        public string FileExtension { get; set; }
        public bool ShouldAwait { get; set; } = true;

    }
}

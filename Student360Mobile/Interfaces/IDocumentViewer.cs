namespace Student360Mobile.Interfaces
{
    public interface IDocumentViewer
    {
        /// <summary>
        /// Show a Document File using the "best way to display" option on a device.
        /// </summary>
        /// <param name="filepath">Full path to the file to be displayed</param>
        /// <param name="mimeType">If null, will attempt to find mimetype on its own based on file extension.</param>
        void ShowDocumentFile(string filepath, string mimeType);
    }
}

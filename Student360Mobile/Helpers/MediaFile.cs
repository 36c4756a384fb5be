namespace Student360Mobile.Helpers
{
    // A photo or video picked on the phone, before FilePickerHelper merges it into a PDF.
    public class MediaFile
    {
        public string Path { get; set; }

        public string PreviewPath { get; set; }

        public MediaFileType Type { get; set; }

        // Base64 content when the picker already has it; empty means read the file at Path.
        public string HTMLText { get; set; }

        public bool compressImage { get; set; }
    }
}

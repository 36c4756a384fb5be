// Stand-in for the Plugin.FilePicker library (Plugin.FilePicker, Plugin.FilePicker.Abstractions):
// PickFile asks on the current page for the path of a file (see
// Acr.UserDialogs.UserDialogs.AskFilesAsync) and reads it; null when the user cancels.
using System;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData : IDisposable
    {
        readonly byte[] data;

        public FileData(string fileName, byte[] data)
        {
            FileName = fileName;
            this.data = data;
        }

        public string FileName { get; }

        public Stream GetStream()
        {
            return new MemoryStream(data, false);
        }

        public void Dispose()
        {
        }
    }
}

namespace Plugin.FilePicker
{
    public class CrossFilePicker
    {
        public static CrossFilePicker Current { get; } = new CrossFilePicker();

        public async Task<FileData> PickFile()
        {
            string[] paths = await UserDialogs.AskFilesAsync("Choose file", "Path of the file");
            return paths == null ? null : new FileData(Path.GetFileName(paths[0]), File.ReadAllBytes(paths[0]));
        }
    }
}

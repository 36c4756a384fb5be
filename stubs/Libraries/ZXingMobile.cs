// Stand-in for the ZXing.Net.Mobile library (namespace ZXing.Mobile). A scan asks on the current
// page for the path of a PNG image of the barcode and decodes it with ZXing.Net; the decoded text
// is written as "[scan] TEXT" to Acr.UserDialogs.UserDialogs.Output. PngImage reads and writes the
// 8-bit, non-interlaced grey, grey+alpha, RGB and RGBA PNG files this needs.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;

[assembly: InternalsVisibleTo("ZXing.Net.Mobile.Forms")]

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool TryHarder { get; set; }
        public bool AssumeGS1 { get; set; }
        public bool AutoRotate { get; set; }
        /// <summary>
        /// 0 unless set, so continuous scanning in this stub asks for the next image at once,
        /// unlike ZXing.Net.Mobile, whose options start this delay at 1000 milliseconds.
        /// </summary>
        public int DelayBetweenContinuousScans { get; set; }
    }

    public class MobileBarcodeScanner
    {
        public bool UseCustomOverlay { get; set; }
        public string TopText { get; set; }
        public string BottomText { get; set; }
        /// <summary>
        /// Null unless set in this stub, unlike ZXing.Net.Mobile, whose scanner starts with
        /// "Cancel" as its cancel text; the null value is passed on to the file prompt as its
        /// cancel button.
        /// </summary>
        public string CancelButtonText { get; set; }

        // Scans one image after another until the user cancels; each result goes to the handler
        // on the main thread.
        public async void ScanContinuously(MobileBarcodeScanningOptions options, Action<Result> scanHandler)
        {
            Result result;
            while ((result = await BarcodeFile.ScanAsync(TopText, BottomText + " (path of a PNG image of the barcode)", options, null, CancelButtonText)) != null)
            {
                Device.BeginInvokeOnMainThread(() => scanHandler(result));
                await Task.Delay(options.DelayBetweenContinuousScans);
            }
        }
    }

    internal static class BarcodeFile
    {
        // Asks until an image decodes; null when the user cancels.
        internal static async Task<Result> ScanAsync(string title, string message, MobileBarcodeScanningOptions options, Page page = null, string cancel = "Cancel")
        {
            while (true)
            {
                string[] paths = await UserDialogs.AskFilesAsync(title, message, page, cancel);
                if (paths == null)
                {
                    return null;
                }
                Result result = null;
                try
                {
                    byte[] grey = PngImage.ReadGrey(paths[0], out int width, out int height);
                    var reader = new BarcodeReaderGeneric { AutoRotate = options.AutoRotate };
                    reader.Options.TryHarder = options.TryHarder;
                    reader.Options.AssumeGS1 = options.AssumeGS1;
                    result = reader.Decode(new RGBLuminanceSource(grey, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
                }
                catch (Exception e) when (e is NotSupportedException || e is InvalidDataException)
                {
                    UserDialogs.Output.WriteLine("[scan] " + e.Message);
                    continue;
                }
                if (result != null)
                {
                    UserDialogs.Output.WriteLine("[scan] " + result.Text);
                    return result;
                }
                UserDialogs.Output.WriteLine("[scan] no barcode found in " + paths[0]);
            }
        }
    }

    internal static class PngImage
    {
        // One grey byte per pixel; transparent pixels are laid on white.
        internal static byte[] ReadGrey(string path, out int width, out int height)
        {
            byte[] file = File.ReadAllBytes(path);
            if (file.Length < 8 || BinaryPrimitives.ReadUInt64BigEndian(file) != 0x89504E470D0A1A0A)
            {
                throw new NotSupportedException(path + " is not a PNG image");
            }
            var compressed = new MemoryStream();
            int channels = 0;
            width = height = 0;
            for (int pos = 8; pos + 8 <= file.Length; )
            {
                int length = BinaryPrimitives.ReadInt32BigEndian(file.AsSpan(pos));
                string type = Encoding.ASCII.GetString(file, pos + 4, 4);
                if (type == "IHDR")
                {
                    width = BinaryPrimitives.ReadInt32BigEndian(file.AsSpan(pos + 8));
                    height = BinaryPrimitives.ReadInt32BigEndian(file.AsSpan(pos + 12));
                    channels = file[pos + 17] switch { 0 => 1, 4 => 2, 2 => 3, 6 => 4, _ => 0 };
                    if (file[pos + 16] != 8 || file[pos + 20] != 0 || channels == 0)
                    {
                        throw new NotSupportedException(path + ": only 8-bit non-interlaced grey or RGB(A) PNG images are read");
                    }
                }
                else if (type == "IDAT")
                {
                    compressed.Write(file, pos + 8, length);
                }
                pos += length + 12;
            }
            int stride = width * channels;
            byte[] rows = new byte[(stride + 1) * height];
            compressed.Position = 0;
            using (var inflater = new ZLibStream(compressed, CompressionMode.Decompress))
            {
                inflater.ReadExactly(rows);
            }
            byte[] grey = new byte[width * height];
            byte[] previous = new byte[stride];
            byte[] line = new byte[stride];
            for (int y = 0; y < height; y++)
            {
                int filter = rows[y * (stride + 1)];
                Array.Copy(rows, y * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0;
                    int b = previous[i];
                    int c = i >= channels ? previous[i - channels] : 0;
                    line[i] += (byte)(filter switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => 0 });
                }
                for (int x = 0; x < width; x++)
                {
                    int p = x * channels;
                    int value = channels < 3 ? line[p] : (line[p] * 299 + line[p + 1] * 587 + line[p + 2] * 114) / 1000;
                    int alpha = channels % 2 == 0 ? line[p + channels - 1] : 255;
                    grey[y * width + x] = (byte)((value * alpha + 255 * (255 - alpha)) / 255);
                }
                (previous, line) = (line, previous);
            }
            return grey;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        // An 8-bit grey PNG of one byte per pixel.
        internal static byte[] WriteGrey(byte[] grey, int width, int height)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            WriteChunk(png, "IHDR", header);
            var data = new MemoryStream();
            using (var deflater = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < height; y++)
                {
                    deflater.WriteByte(0);
                    deflater.Write(grey, y * width, width);
                }
            }
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(data.Length + 8), ~crc);
            png.Write(chunk);
        }
    }
}

/*
 * Saves bytes and loads text by filename asynchronously, and FileExists checks synchronously.
 */
using System.Threading.Tasks;

namespace Student360Mobile.Interfaces
{
    public interface ISaveAndLoad
    {
        Task<string> SaveTextAsync(string filename, byte[] text);
        Task<string> LoadTextAsync(string filename);
        bool FileExists(string filename);
    }
}

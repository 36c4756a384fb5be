// Stand-in for the Plugin.SimpleAudioPlayer library: a host without sound writes
// "[sound] NAME" to Acr.UserDialogs.UserDialogs.Output when the loaded sound is played.
using Acr.UserDialogs;

namespace Plugin.SimpleAudioPlayer
{
    public class CrossSimpleAudioPlayer
    {
        public static CrossSimpleAudioPlayer Current { get; } = new CrossSimpleAudioPlayer();

        string loaded;

        // The name is an asset of the phone project, which is not on this host.
        public bool Load(string fileName)
        {
            loaded = fileName;
            return true;
        }

        public void Play()
        {
            UserDialogs.Output.WriteLine("[sound] " + loaded);
        }
    }
}

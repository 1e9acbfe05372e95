// Stand-in for the Unity engine: clips with a length, sources that print what they play, and clips
// loaded from WAV files.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays from Play until the clip's length has passed in real time, for ever with loop; each Play
    /// prints a line, the stand-in for the speakers.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float _remaining;

        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying)
            {
                _remaining = clip.length;
                Engine.Print($"sound {clip.name} on {name} volume {volume:0.00}");
            }
        }

        public void Stop()
        {
            isPlaying = false;
        }

        internal void Tick(float realDelta)
        {
            _remaining -= realDelta;
            if (!loop && _remaining <= 0)
            {
                isPlaying = false;
            }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// One clip per WAV file in the folder under Engine.ResourcesRoot, named by the file's name.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(Engine.ResourcesRoot, path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }

            return Directory.GetFiles(folder, "*.wav").OrderBy(f => f).Select(ReadWav).Cast<T>().ToArray();
        }

        /// <summary>
        /// Reads the length from the header: the format chunk's channels, rate and sample size, and the
        /// data chunk's size.
        /// </summary>
        private static AudioClip ReadWav(string file)
        {
            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                reader.ReadBytes(12);
                int channels = 1, frequency = 1, bytesPerSample = 1;
                while (true)
                {
                    var chunk = new string(reader.ReadChars(4));
                    var size = reader.ReadInt32();
                    if (chunk == "data")
                    {
                        var name = Path.GetFileNameWithoutExtension(file);
                        return AudioClip.Create(name, size / (channels * bytesPerSample), channels, frequency, false);
                    }

                    var body = reader.ReadBytes(size);
                    if (chunk == "fmt ")
                    {
                        channels = body[2] | body[3] << 8;
                        frequency = System.BitConverter.ToInt32(body, 4);
                        bytesPerSample = (body[14] | body[15] << 8) / 8;
                    }
                }
            }
        }
    }
}

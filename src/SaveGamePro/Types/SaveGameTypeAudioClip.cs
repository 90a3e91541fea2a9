/*
 * Saves an AudioClip as a header (name, sample count, channel count, frequency, streaming flag)
 * followed by a length-prefixed block of raw sample bytes, and rebuilds a new clip from that
 * layout. Read must take the fields in exactly the order Write emits them, because nothing in the
 * stream names them.
 */
using UnityEngine;

namespace SaveGamePro.Types
{
    public class SaveGameTypeAudioClip : SaveGameType
    {
        public SaveGameTypeAudioClip() : base(typeof(AudioClip)) { }

        public override object Read(SaveGameReader saveGameReader)
        {
            Debug.LogWarning("SaveGamePro: AudioClip type is in Beta, Don't use it in production. Give us feedback.");
            string name = saveGameReader.Read<string>();
            int samples = saveGameReader.Read<int>();
            int channels = saveGameReader.Read<int>();
            int frequency = saveGameReader.Read<int>();
            bool stream = saveGameReader.Read<bool>();

            var clip = AudioClip.Create(name, samples, channels, frequency, stream);

            int dataLength = saveGameReader.Read<int>();
            // The length prefix tells the reader how many bytes belong to the sample block, so the
            // fields after it line up again.
            byte[] dataBytes = saveGameReader.reader.ReadBytes(dataLength);
            // Each float takes four bytes: for a stereo clip of 1000 samples, Write stores 2000
            // floats as 8000 bytes, and here 8000 / 4 gives back 2000 floats.
            float[] data = new float[dataBytes.Length / 4];
            System.Buffer.BlockCopy(dataBytes, 0, data, 0, data.Length * 4);

            clip.SetData(data, 0);

            return clip;
        }

        public override void Write(object data, SaveGameWriter saveGameWriter)
        {
            Debug.LogWarning("SaveGamePro: AudioClip type is in Beta, Don't use it in production. Give us feedback.");
            AudioClip clip = (AudioClip)data;

            // The buffer holds interleaved data for every channel, so its size is samples times
            // channels.
            float[] dFloats = new float[clip.samples * clip.channels];
            clip.GetData(dFloats, 0);

            byte[] dBytes = new byte[dFloats.Length * 4];
            System.Buffer.BlockCopy(dFloats, 0, dBytes, 0, dBytes.Length);

            saveGameWriter.Write(clip.name);
            saveGameWriter.Write(clip.samples);
            saveGameWriter.Write(clip.channels);
            saveGameWriter.Write(clip.frequency);
            // Only whether the load type is Streaming is kept, so other load types come back as
            // non-streaming.
            saveGameWriter.Write(clip.loadType == AudioClipLoadType.Streaming);

            saveGameWriter.Write(dBytes.Length);
            saveGameWriter.writer.Write(dBytes);
        }
    }
}

using System.IO;

namespace OMS.Resources
{
    /// <summary>
    /// The point-of-sale sounds, embedded beside the dictionary. The .wav files in Media/ are blank
    /// placeholders: the original sounds are not in the repository.
    /// </summary>
    public static class MediaResources
    {
        public static Stream POS_beep_sound => Read("POS_beep_sound");

        public static Stream POS_error_beep => Read("POS_error_beep");

        private static Stream Read(string name)
        {
            return typeof(MediaResources).Assembly.GetManifestResourceStream($"OMS.Resources.Media.{name}.wav");
        }
    }
}

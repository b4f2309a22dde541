/*
 * Plays the point-of-sale beep or error beep from resources and does nothing outside Windows,
 * because SoundPlayer is Windows-only.
 */
using System;
using System.Media;
using OMS.Resources;

namespace OMS.Managers.Sound
{
    public class SoundManager
    {
        public void PlayPosBeepSound()
        {
            if (!OperatingSystem.IsWindows())
            {
                return;
            }

            using SoundPlayer player = new(MediaResources.POS_beep_sound);
            // Play returns without waiting for the sound to finish.
            player.Play();
        }

        public void PlayPosErrorBeepSound()
        {
            if (!OperatingSystem.IsWindows())
            {
                return;
            }

            using SoundPlayer player = new(MediaResources.POS_error_beep);
            player.Play();
        }
    }
}

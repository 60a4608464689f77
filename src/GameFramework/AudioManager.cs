/*
 * Sound effects. Nothing is heard here: PlayAudio only records the asset path in Played, so a
 * person (the host's screen) or a test can see what would have played.
 */
using System.Collections.Generic;

namespace GameFramework
{
    public class AudioManager : Singleton<AudioManager>
    {
        // Every sound started, oldest first
        public readonly List<string> Played = new List<string>();

        public void PlayAudio(string assetPath)
        {
            Played.Add(assetPath);
        }

        // Sounds have no length here, so nothing is still playing
        public void StopAllAudio()
        {
        }

        // No clip is ever loaded, so no cache to drop
        public void ClearCachePool()
        {
        }
    }
}

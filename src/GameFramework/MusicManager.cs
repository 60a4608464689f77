/*
 * Background music. Nothing is heard here; CurrentMusic names the track that would be playing.
 */
namespace GameFramework
{
    public class MusicManager : Singleton<MusicManager>
    {
        public string CurrentMusic { get; private set; }

        public void PlayBackgroundMusic(string assetPath)
        {
            CurrentMusic = assetPath;
        }

        public void StopBackgroundMusic()
        {
            CurrentMusic = null;
        }
    }
}

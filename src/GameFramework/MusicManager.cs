/*
 * Background music. Nothing is heard here, so playing and stopping do nothing.
 */
namespace GameFramework
{
    public class MusicManager : Singleton<MusicManager>
    {
        public void PlayBackgroundMusic(string assetPath)
        {
        }

        public void StopBackgroundMusic()
        {
        }
    }
}

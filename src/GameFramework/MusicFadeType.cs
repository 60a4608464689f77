/*
 * Music fade direction enumeration, with FadeIn as zero and FadeOut as one.
 */
namespace GameFramework
{
    public enum MusicFadeType
    {
        FadeIn = 0,     //淡入
        FadeOut,        //淡出
    }
}

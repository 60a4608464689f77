// ReSharper disable UnusedMember.Global
// ReSharper disable UnusedMemberInSuper.Global

namespace PlistCS
{
    public enum plistType
    {
        /// <summary>
        /// Auto is 0, so it is the default value for an unset plistType.
        /// </summary>
        Auto,
        Binary,
        Xml
    }
}

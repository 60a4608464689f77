// Stand-in for the parts of the Spine runtime (spine-csharp) that src/Spine does not hold: no skeleton
// data is loaded, so animations are known by name only, last no time and carry no event timelines.
namespace Spine
{
    public class Skeleton
    {
    }

    public class AtlasPage
    {
    }

    public class Animation
    {
        // Lower case and public: the game reads trackEntry.animation.name (internal in spine-csharp).
        public string name;

        public Animation(string name)
        {
            this.name = name;
        }
    }

    // Never raised here: there are no event timelines.
    public class EventData
    {
        public string Name { get; }
    }

    public class Event
    {
        public EventData Data { get; }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal TrackEntry next;

        public float Delay { get; internal set; }

        public float TrackTime { get; internal set; }

        public float MixDuration { get; set; }
    }

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
}

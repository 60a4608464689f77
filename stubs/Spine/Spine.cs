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

        public float Duration { get; set; }
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public float Time { get; private set; }

        public EventData Data { get; private set; }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal TrackEntry next;

        public bool Loop { get; internal set; }

        public float Delay { get; internal set; }

        public float TrackTime { get; internal set; }

        public float MixDuration { get; set; }
    }

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
}

// Stand-in for spine-csharp's AnimationState: keeps each track's current entry and its queue and
// advances them in Update (animations last no time, so an entry ends when the next entry's delay is reached).
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>
        /// Never raised here, unlike spine-csharp.
        /// </summary>
        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Ignores loop and does not look the name up, unlike spine-csharp, which stores loop
            // on the entry and throws for an unknown animation.
            TrackEntry entry = NewEntry(animationName, 0);
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = trackIndex < tracks.Count ? tracks[trackIndex] : null;
            if (last == null)
            {
                return SetAnimation(trackIndex, animationName, loop);
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = NewEntry(animationName, delay);
            return last.next;
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                {
                    continue;
                }
                entry.TrackTime += delta;
                while (entry.next != null && entry.TrackTime >= entry.next.Delay)
                {
                    entry.next.TrackTime = entry.TrackTime - entry.next.Delay;
                    entry = entry.next;
                }
                tracks[i] = entry;
            }
        }

        private static TrackEntry NewEntry(string animationName, float delay)
        {
            return new TrackEntry { animation = new Animation(animationName), Delay = delay };
        }
    }
}

// Stand-in for spine-unity (Spine.Unity): SkeletonGraphic, a UI graphic whose AnimationState advances
// each Update, and the asset/generator types src/Spine names.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        // Not serialized, so an Instantiate copy makes a state of its own.
        private Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get { return state ?? (state = new Spine.AnimationState()); }
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class MeshGenerator
    {
    }
}

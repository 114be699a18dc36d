// Stand-in for Spine's Unity component SkeletonAnimation (Spine.Unity; the runtime and the art are not on
// these machines): holds a Skeleton and an AnimationState built from a placeholder skeleton file (format in
// AnimationState.cs) and advances the state on each Update message by Time.deltaTime * timeScale.
// Which file (chosen when the object wakes): the Resources path in the skeletonDataAsset field when set, else
// Resources "spine/<name>" for the name of this object or its nearest ancestor (without "(Clone)") that has such
// a file, so prefab "hylm/hero01" (root named hero01) instantiated as hero01(Clone) with a child "skeleton"
// holding this component reads Assets/Resources/spine/hero01.txt.
// Without a file every animation lasts 1 s and fires no events.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string skeletonDataAsset;
        public string initialSkinName;
        public float timeScale = 1f;
        public Material customMat;
        // The prefab's starting animation (set in a prefab with `set SkeletonAnimation _animationName idle`).
        public string _animationName;
        public bool loop;

        AnimationState stateValue;
        Skeleton skeletonValue;

        public AnimationState state { get { if (stateValue == null) Reset(); return stateValue; } }
        public Skeleton skeleton { get { if (skeletonValue == null) Reset(); return skeletonValue; } }

        public string AnimationName
        {
            get { TrackEntry e = state.GetCurrent(0); return e == null ? null : e.Animation.Name; }
        }

        public MeshRenderer meshRenderer
        {
            get { return GetComponent<MeshRenderer>() ?? gameObject.AddComponent<MeshRenderer>(); }
        }

        // Rebuilds the skeleton and a new, empty animation state (handlers added before are dropped).
        public void Reset()
        {
            SkeletonData data = null;
            if (!string.IsNullOrEmpty(skeletonDataAsset)) data = SkeletonData.Load(skeletonDataAsset);
            for (Transform t = transform; data == null && t != null; t = t.parent)
                data = SkeletonData.Load("spine/" + t.name.Replace("(Clone)", "").Trim());
            data = data ?? SkeletonData.Empty();
            skeletonValue = new Skeleton(data);
            stateValue = new AnimationState(data);
            if (!string.IsNullOrEmpty(_animationName)) stateValue.SetAnimation(0, _animationName, loop);
        }

        // Built when the object wakes, while it still has the names it was instantiated with.
        void Awake() { if (stateValue == null) Reset(); }

        void Update() { Update(Time.deltaTime); }

        public void Update(float deltaTime) { state.Update(deltaTime * timeScale); }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            stateValue = null;
            skeletonValue = null;
        }
    }
}

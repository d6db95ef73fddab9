// Stand-in for Unity's Animator: the scene stand-in gives it clips, each a bool parameter with its
// named events; turning the bool on starts the clip, whose events are sent by method
// name to the scripts of the same object, as Unity's animation events are. It is not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal class PendingEvent
        {
            internal Animator animator;
            internal string clip;
            internal string functionName;
            internal long frame;
        }

        private Dictionary<string, AnimationEvent[]> clips = new Dictionary<string, AnimationEvent[]>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>Set up by the scene stand-in: the clip that the bool starts, by its events.</summary>
        public void AddClip(string parameter, params AnimationEvent[] events)
        {
            clips[parameter] = events;
        }

        private bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            bools[name] = value;
            if (value && !was && gameObject.activeInHierarchy && clips.TryGetValue(name, out AnimationEvent[] clip))
            {
                foreach (AnimationEvent e in clip)
                {
                    World.animationEvents.Add(new PendingEvent { animator = this, clip = name, functionName = e.functionName, frame = World.FrameAfter(e.time) });
                }
            }
            else if (!value)
            {
                World.animationEvents.RemoveAll(e => e.animator == this && e.clip == name);
            }
        }

        internal void ResetState()
        {
            bools.Clear();
            World.animationEvents.RemoveAll(e => e.animator == this);
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            clips = ((Animator)source).clips;
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }
}

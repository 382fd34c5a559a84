// Stand-in for Unity's Animator, Animation and AnimationState: parameters and play requests are
// kept; nothing is animated. An Animation here holds no clips.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }
    }

    public class AnimationState
    {
        public string name { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        public int GetClipCount()
        {
            return states.Count;
        }

        /// <summary>False when there is no clip of that name, as in Unity; there are none here.</summary>
        public bool Play(string animation)
        {
            return states.Exists(s => s.name == animation);
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }
    }
}

// Stand-in for Unity's Animator (with AnimatorControllerParameter), Animation and AnimationState: parameters and
// play requests are kept and read back; nothing is animated. An Animation here holds no clips.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>The parameters set so far, in the order they were first set.</summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
                foreach (KeyValuePair<string, object> value in values)
                {
                    list.Add(new AnimatorControllerParameter { name = value.Key, type = value.Value is bool ? AnimatorControllerParameterType.Bool : AnimatorControllerParameterType.Float });
                }
                return list.ToArray();
            }
        }

        public void SetBool(string name, bool value)
        {
            values[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return values.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public float GetFloat(string name)
        {
            object value;
            return values.TryGetValue(name, out value) && value is float ? (float)value : 0f;
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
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

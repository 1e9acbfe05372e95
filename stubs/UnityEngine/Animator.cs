// Stand-in for the Unity engine: an animator that walks the states of the controller the host gives.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The animator-controller asset: each state has a name, the trigger that enters it, a length, and
    /// the state it goes to when that length has passed (or none: it stays). The first state is the
    /// default.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<(string name, string trigger, float length, string next)> states =
            new List<(string, string, float, string)>();

        public RuntimeAnimatorController AddState(string stateName, string trigger, float length, string next = null)
        {
            states.Add((stateName, trigger, length, next));
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            _name = name;
            this.normalizedTime = normalizedTime;
        }

        /// <summary>
        /// Time in the state over its length.
        /// </summary>
        public float normalizedTime { get; }

        public bool IsName(string name) => name == _name;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly List<string> _triggers = new List<string>();
        private int _state;
        private float _time;

        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name) => _bools.TryGetValue(name, out var value) && value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.states.Count == 0)
            {
                return new AnimatorStateInfo("", 0);
            }

            var state = runtimeAnimatorController.states[_state];
            return new AnimatorStateInfo(state.name, _time / state.length);
        }

        /// <summary>
        /// Back to the default state, with no parameters set.
        /// </summary>
        internal void Rebind()
        {
            _bools.Clear();
            _triggers.Clear();
            _state = 0;
            _time = 0;
        }

        /// <summary>
        /// Enters the states that the triggers set since the last step name, dropping the rest, then
        /// moves on in scaled time.
        /// </summary>
        internal void Step(float dt)
        {
            var states = runtimeAnimatorController?.states ?? new List<(string name, string trigger, float length, string next)>();
            foreach (var trigger in _triggers)
            {
                var entered = states.FindIndex(s => s.trigger == trigger);
                if (entered >= 0)
                {
                    _state = entered;
                    _time = 0;
                }
            }

            _triggers.Clear();
            if (states.Count == 0)
            {
                return;
            }

            _time += dt;
            var current = states[_state];
            if (current.next != null && _time >= current.length)
            {
                _state = states.FindIndex(s => s.name == current.next);
                _time = 0;
            }
        }
    }
}

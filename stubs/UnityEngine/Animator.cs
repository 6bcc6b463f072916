// Stand-in for the Unity engine (UnityEngine): Animator parameters and a small state machine (the controller asset the host fills), StateMachineBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class RuntimeAnimatorController : Object { }

    public enum AnimatorConditionMode { Trigger, Equals, Greater }

    // Stand-in only: what the controller asset holds. Behaviours are factories, so every Animator gets its own instances.
    public class AnimatorController : RuntimeAnimatorController
    {
        public string defaultState;
        public readonly List<AnimatorState> states = new List<AnimatorState>();
        public readonly List<AnimatorTransition> transitions = new List<AnimatorTransition>();

        public AnimatorState AddState(string name)
        {
            var state = new AnimatorState { name = name };
            states.Add(state);
            defaultState ??= name;
            return state;
        }

        // from == null: from any state (never into the current state).
        public AnimatorTransition AddTransition(string from, string to)
        {
            var transition = new AnimatorTransition { from = from, to = to };
            transitions.Add(transition);
            return transition;
        }
    }

    public class AnimatorState
    {
        public string name;
        public readonly List<Func<StateMachineBehaviour>> behaviours = new List<Func<StateMachineBehaviour>>();
        public readonly List<(float time, string method)> events = new List<(float, string)>();

        public AnimatorState Add<T>(Action<T> init = null) where T : StateMachineBehaviour
        {
            behaviours.Add(() => { T b = ScriptableObject.CreateInstance<T>(); init?.Invoke(b); return b; });
            return this;
        }

        // An animation event: the method (no parameters) is called on the Animator's GameObject components at that time in the state.
        public AnimatorState Event(string method, float time = 0)
        {
            events.Add((time, method));
            return this;
        }
    }

    public class AnimatorTransition
    {
        public string from, to;
        public readonly List<(AnimatorConditionMode mode, int parameter, int threshold)> conditions = new List<(AnimatorConditionMode, int, int)>();

        public AnimatorTransition When(AnimatorConditionMode mode, string parameter, int threshold = 0)
        {
            conditions.Add((mode, Animator.StringToHash(parameter), threshold));
            return this;
        }
    }

    public class Animator : Behaviour
    {
        // Runtime state is not copied by Instantiate: a copy starts afresh with its own behaviours, as in Unity.
        [NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        [NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] readonly HashSet<int> triggers = new HashSet<int>();
        [NonSerialized] Dictionary<AnimatorState, StateMachineBehaviour[]> instances;
        [NonSerialized] AnimatorState current;
        [NonSerialized] float stateTime;
        RuntimeAnimatorController controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                instances = null;
                current = null;
                Instances();
            }
        }

        Dictionary<AnimatorState, StateMachineBehaviour[]> Instances()
        {
            if (instances == null && controller is AnimatorController c)
                instances = c.states.ToDictionary(s => s, s => s.behaviours.Select(f => f()).ToArray());
            return instances ?? new Dictionary<AnimatorState, StateMachineBehaviour[]>();
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        public bool GetBool(string name) { return bools.TryGetValue(StringToHash(name), out bool v) && v; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out int v) ? v : 0; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { triggers.Add(id); }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            return Instances().Values.SelectMany(b => b).OfType<T>().ToArray();
        }

        // Unity evaluates the Animator after the scripts' Update: first frame enters the default state, then one transition per frame.
        void LateUpdate()
        {
            if (!(controller is AnimatorController c)) return;
            if (current == null)
            {
                Enter(c.states.Find(s => s.name == c.defaultState));
                return;
            }
            float previous = stateTime;
            stateTime += Time.deltaTime;
            FireEvents(previous, stateTime);
            var next = c.transitions.Where(t => t.from == null && t.to != current.name).Concat(c.transitions.Where(t => t.from == current.name))
                .FirstOrDefault(t => t.conditions.All(Holds));
            if (next == null)
            {
                foreach (var b in Instances()[current]) b.OnStateUpdate(this, default, 0);
                return;
            }
            foreach (var cond in next.conditions) if (cond.mode == AnimatorConditionMode.Trigger) triggers.Remove(cond.parameter);
            foreach (var b in Instances()[current]) b.OnStateExit(this, default, 0);
            Enter(c.states.Find(s => s.name == next.to));
        }

        void Enter(AnimatorState state)
        {
            current = state;
            stateTime = 0;
            foreach (var b in Instances()[state]) b.OnStateEnter(this, default, 0);
            FireEvents(-1, 0);
        }

        void FireEvents(float after, float upTo)
        {
            foreach (var (time, method) in current.events.Where(e => e.time > after && e.time <= upTo).ToList()) gameObject.SendMessage(method);
        }

        bool Holds((AnimatorConditionMode mode, int parameter, int threshold) c)
        {
            switch (c.mode)
            {
                case AnimatorConditionMode.Trigger: return triggers.Contains(c.parameter);
                case AnimatorConditionMode.Equals: return GetInteger(c.parameter) == c.threshold;
                default: return GetInteger(c.parameter) > c.threshold;
            }
        }
    }
}

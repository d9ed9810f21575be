// Stand-in for the Unity engine (not Unity itself): an Animator with bool and trigger parameters and
// a small controller that the scene sets: a bool chooses between two states, a trigger plays its
// state for a while; both call the StateMachineBehaviours attached to their state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        public bool IsName(string name) { return name == state; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        class State
        {
            public string name, trigger, parameter, otherwise;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<State> states = new List<State>();
        List<string> triggers = new List<string>();
        State playing;
        float playingUntil;
        Dictionary<State, float> leaving = new Dictionary<State, float>();

        /// <summary>
        /// Triggers set since the screen was last shown.
        /// </summary>
        internal List<string> fired = new List<string>();

        /// <summary>
        /// Controller: while the bool is true layer 0 is in state, otherwise in otherwise. When the
        /// bool turns true the state plays for length seconds, then its behaviours' OnStateExit runs.
        /// </summary>
        public void AddBoolState(string parameter, string state, string otherwise, float length = 0, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { parameter = parameter, name = state, otherwise = otherwise, length = length, behaviours = behaviours });
        }

        /// <summary>
        /// Controller: the trigger plays state for length seconds.
        /// </summary>
        public void AddTriggerState(string trigger, string state, float length, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { trigger = trigger, name = state, length = length, behaviours = behaviours });
        }

        internal bool Controls(string parameter) { return states.Any(s => s.parameter == parameter); }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetBool(string name, bool value)
        {
            if (value && !GetBool(name))
                foreach (State s in states.Where(st => st.parameter == name && st.behaviours.Length > 0))
                    leaving[s] = Time.time + s.length;
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            fired.Add(name);
            if (!triggers.Contains(name))
                triggers.Add(name);
        }

        public string CurrentState
        {
            get
            {
                if (playing != null)
                    return playing.name;
                State s = states.FirstOrDefault(st => st.parameter != null);
                return s == null ? string.Empty : GetBool(s.parameter) ? s.name : s.otherwise;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(CurrentState); }

        void Update()
        {
            if (playing != null && Time.time >= playingUntil)
                Leave(playing);
            foreach (State s in leaving.Where(l => Time.time >= l.Value).Select(l => l.Key).ToList())
            {
                leaving.Remove(s);
                Leave(s);
            }
            foreach (string t in triggers.ToList())
            {
                State s = states.FirstOrDefault(st => st.trigger == t);
                if (s == null)
                    continue;
                triggers.Remove(t);
                if (playing != null)
                    Leave(playing);
                playing = s;
                playingUntil = Time.time + s.length;
                foreach (StateMachineBehaviour b in s.behaviours)
                    b.OnStateEnter(this, new AnimatorStateInfo(s.name), 0);
            }
        }

        void Leave(State s)
        {
            if (s == playing)
                playing = null;
            foreach (StateMachineBehaviour b in s.behaviours)
                b.OnStateExit(this, new AnimatorStateInfo(s.name), 0);
        }

        internal override void Cloned()
        {
            bools = new Dictionary<string, bool>(bools);
            triggers = new List<string>();
            leaving = new Dictionary<State, float>();
            fired = new List<string>();
        }
    }
}

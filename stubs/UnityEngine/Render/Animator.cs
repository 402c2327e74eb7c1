// Stand-in for Unity's Animator: triggers move between the named states of a controller the scene describes.
using System.Collections.Generic;

namespace UnityEngine
{
    // Stub-only description: transitions written "from --trigger--> to" ("*" from any state); the first one's "from" is the entry state.
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<string[]> transitions = new List<string[]>();
        public RuntimeAnimatorController(string name, params string[] transitions)
        {
            this.name = name;
            foreach (var t in transitions)
            {
                var p = t.Split(new[] { "-->", "--" }, System.StringSplitOptions.RemoveEmptyEntries);
                this.transitions.Add(new[] { p[0].Trim(), p[1].Trim(), p[2].Trim() });
            }
        }
        internal string Entry => transitions.Count > 0 ? transitions[0][0] : "";
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    // A trigger set in one frame is taken by the animator's update at the end of that frame, one transition a frame.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string state;
        int updated;
        readonly Dictionary<string, int> triggers = new Dictionary<string, int>();

        public void SetTrigger(string name) { Advance(); if (!triggers.ContainsKey(name)) triggers[name] = Time.frameCount; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { Advance(); return new AnimatorStateInfo(state); }

        void Advance()
        {
            if (state == null) { state = runtimeAnimatorController != null ? runtimeAnimatorController.Entry : ""; updated = Time.frameCount - 1; }
            while (updated < Time.frameCount - 1)
            {
                updated++;
                string[] next = null;
                if (runtimeAnimatorController != null)
                    foreach (var t in runtimeAnimatorController.transitions)
                        if ((t[0] == state || t[0] == "*") && triggers.TryGetValue(t[1], out int f) && f <= updated) { next = t; break; }
                if (next == null) { updated = Time.frameCount - 1; break; }
                triggers.Remove(next[1]);
                state = next[2];
            }
        }
    }
}

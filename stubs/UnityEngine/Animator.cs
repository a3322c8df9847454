// Stand-in for the Unity engine (not the engine): the Animator's parameters and current state; clips don't run.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string fullName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name)
            => fullName != null && (name == fullName || name == fullName.Substring(fullName.LastIndexOf('.') + 1));
    }

    // No controller asset: a parameter exists from its first Set; states are names given to Play (1 s long).
    public class Animator : Behaviour
    {
        struct Parameter { public string name; public AnimatorControllerParameterType type; public float value; }

        List<Parameter> values = new List<Parameter>();
        string state;
        float stateTime;

        public float speed { get; set; } = 1f;
        public AnimatorControllerParameter[] parameters
            => values.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray();

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            int i = values.FindIndex(p => p.name == name);
            if (i < 0) values.Add(new Parameter { name = name, type = type, value = value });
            else values[i] = new Parameter { name = name, type = values[i].type, value = value };
        }
        float Get(string name)
        {
            int i = values.FindIndex(p => p.name == name);
            return i < 0 ? 0 : values[i].value;
        }

        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 1);
        public void ResetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 0);
        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1 : 0);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public bool GetBool(string name) => Get(name) != 0;
        public float GetFloat(string name) => Get(name);
        public int GetInteger(string name) => (int)Get(name);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string full = stateName.StartsWith("Base Layer.") ? stateName : "Base Layer." + stateName;
            if (!float.IsNegativeInfinity(normalizedTime)) stateTime = normalizedTime;
            else if (full != state) stateTime = 0;
            state = full;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { fullName = state, normalizedTime = stateTime };

        // Back to the entry state with every parameter at its default.
        public void Rebind()
        {
            state = null; stateTime = 0;
            for (int i = 0; i < values.Count; i++) values[i] = new Parameter { name = values[i].name, type = values[i].type };
        }
        public void Update(float deltaTime) => stateTime += deltaTime * speed;

        internal override void EngineUpdate() => Update(Time.deltaTime);
    }
}

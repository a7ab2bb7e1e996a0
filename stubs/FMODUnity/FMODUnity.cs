// Stand-in for the audio middleware's engine emitter (FMODUnity): a StudioEventEmitter keeps its event
// path, its parameters and whether it plays; nothing is heard.
using System;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute { }

    [Serializable]
    public class ParamRef
    {
        public string Name;
        public float Value;
    }

    public class StudioEventEmitter : UnityEngine.MonoBehaviour
    {
        [EventRef] public string Event = "";
        public ParamRef[] Params = new ParamRef[0];
        bool playing;

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public bool IsPlaying() { return playing; }

        public void SetParameter(string name, float value)
        {
            var p = Array.Find(Params, x => x.Name == name);
            if (p == null)
            {
                p = new ParamRef { Name = name };
                Array.Resize(ref Params, Params.Length + 1);
                Params[Params.Length - 1] = p;
            }
            p.Value = value;
        }
    }
}

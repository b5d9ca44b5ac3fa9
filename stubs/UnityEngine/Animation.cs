// Stand-in for the Unity engine (which can't run here): clips that only keep time and fire their
// events; nothing is animated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum WrapMode { Once, Loop }

    public class AnimationEvent {
        public float time;
        public string functionName;
        public float floatParameter;
    }

    public class AnimationClip : Object {
        public float length = 1;
        public WrapMode wrapMode;
        internal List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent e) => events.Add(e);
    }

    public class AnimationState {
        internal AnimationClip clip;
        internal bool playing;
        internal float time;
        public int layer;
        public float normalizedSpeed = 1;
    }

    public class Animation : Behaviour {
        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => states[name];

        public void AddClip(AnimationClip clip, string name) => states[name] = new AnimationState { clip = clip };

        /// <summary>Starts the clip from 0 and stops the others on its layer.</summary>
        public void Play(string name) {
            AnimationState state = states[name];
            foreach (AnimationState other in states.Values) {
                if (other.layer == state.layer)
                    other.playing = false;
            }
            state.playing = true;
            state.time = 0;
        }

        public void CrossFade(string name, float fadeLength) => Play(name);
        public void Stop(string name) => states[name].playing = false;
        public bool IsPlaying(string name) => states[name].playing;

        /// <summary>
        /// Runs the playing clips; the events of those on the highest layer playing fire as their
        /// time passes them. A clip that doesn't loop stops at its end.
        /// </summary>
        internal void Tick(float deltaTime) {
            List<AnimationState> playing = states.Values.Where(s => s.playing).ToList();
            int top = playing.Select(s => s.layer).DefaultIfEmpty().Max();
            foreach (AnimationState s in playing) {
                float from = s.time, length = s.clip.length;
                s.time += deltaTime * s.normalizedSpeed;
                bool ended = s.clip.wrapMode != WrapMode.Loop && s.time >= length;
                List<AnimationEvent> due = s.clip.events.Where(e => e.time >= from && (e.time < s.time || ended && e.time <= length)).ToList();
                if (ended) {
                    s.time = length;
                    s.playing = false;
                }
                else if (s.time >= length) {
                    s.time -= length;
                    due.AddRange(s.clip.events.Where(e => e.time < s.time));
                }
                if (s.layer == top) {
                    foreach (AnimationEvent e in due)
                        gameObject.SendMessage(e.functionName, e.floatParameter);
                }
            }
        }
    }
}

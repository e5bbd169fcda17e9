// Stand-in for the Unity engine's built-in components and assets (UnityEngine): colliders, camera, legacy
// animation, particle emitter, audio, textures. Written from the game's calls; nothing is rendered or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        /// <summary>The world box: position plus center, size times the absolute lossy scale.</summary>
        internal bool Overlaps(BoxCollider other)
        {
            Vector3 s = transform.lossyScale, os = other.transform.lossyScale;
            Vector3 a = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
            Vector3 b = other.transform.position + new Vector3(other.center.x * os.x, other.center.y * os.y, other.center.z * os.z);
            return Mathf.Abs(a.x - b.x) <= (Mathf.Abs(size.x * s.x) + Mathf.Abs(other.size.x * os.x)) / 2
                && Mathf.Abs(a.y - b.y) <= (Mathf.Abs(size.y * s.y) + Mathf.Abs(other.size.y * os.y)) / 2
                && Mathf.Abs(a.z - b.z) <= (Mathf.Abs(size.z * s.z) + Mathf.Abs(other.size.z * os.z)) / 2;
        }

        internal override void CopyFrom(Component source)
        {
            BoxCollider b = (BoxCollider)source;
            enabled = b.enabled;
            isTrigger = b.isTrigger;
            size = b.size;
            center = b.center;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        internal bool playing;

        public float length { get { return clip.length; } }
    }

    /// <summary>Legacy animation: clips play for their length over their speed, and loop only when told to.</summary>
    public class Animation : Behaviour
    {
        readonly List<AnimationState> _states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in _states)
                    if (s.name == name) return s;
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null) _states.Add(s = new AnimationState());
            s.clip = clip;
            s.name = newName;
            s.wrapMode = clip.wrapMode;
        }

        /// <summary>Stops the others; a clip still playing is not rewound.</summary>
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState other in _states)
                if (other != s) other.playing = false;
            if (!s.playing) s.time = 0f;
            s.playing = true;
            return true;
        }

        /// <summary>
        /// CrossFade switches at once in this stub and stops the other states on the spot, unlike
        /// Unity, which fades the named animation in and the others out over a fade length of 0.3
        /// seconds by default.
        /// </summary>
        public void CrossFade(string name) { Play(name); }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.playing;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in _states)
                    if (s.playing) return true;
                return false;
            }
        }

        public void Stop()
        {
            foreach (AnimationState s in _states) s.playing = false;
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in _states)
            {
                if (!s.playing) continue;
                s.time += deltaTime * s.speed;
                // Only Loop keeps a state playing past its clip's length in this stub. In Unity a
                // PingPong state also plays on, and a ClampForever one holds its last frame
                // without stopping.
                if (s.wrapMode != WrapMode.Loop && s.time >= s.length) s.playing = false;
            }
        }

        internal override void CopyFrom(Component source)
        {
            foreach (AnimationState s in ((Animation)source)._states)
            {
                AddClip(s.clip, s.name);
                this[s.name].speed = s.speed;
            }
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;

        internal override void CopyFrom(Component source) { emit = ((ParticleEmitter)source).emit; }
    }

    public class AudioClip : Object { }

    public struct PlayedSound
    {
        public AudioClip clip;
        public float volume;
    }

    /// <summary>Plays nothing; records each sound asked for, for the host to read.</summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<PlayedSound> Played = new List<PlayedSound>();

        public AudioClip clip;
        public float volume = 1f;

        public void Play() { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Played.Add(new PlayedSound { clip = clip, volume = volume * volumeScale });
        }

        internal override void CopyFrom(Component source)
        {
            clip = ((AudioSource)source).clip;
            volume = ((AudioSource)source).volume;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Font : Object { }

    public class Material : Object { }
}

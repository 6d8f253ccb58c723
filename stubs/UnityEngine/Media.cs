// Stand-in for Unity's audio, animation, rendering and UI components (UnityEngine,
// UnityEngine.UI, UnityStandardAssets.ImageEffects): not Unity itself. Clips are blank
// placeholders with a length; renderers, cameras and sprites hold what is set on them and draw nothing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays from Play() until its clip's length has passed or Stop(); each Play prints a line.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float endTime = -1f;

        public bool isPlaying => Time.time < endTime;

        public void Play()
        {
            endTime = Time.time + (clip ? clip.length : 0f);
            Engine.Print("sound " + name);
        }

        public void Stop() { endTime = -1f; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Remembers its parameters and the state last played; it has no clips, so it moves nothing.</summary>
    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
        string state = "";

        public Vector3 deltaPosition => Vector3.zero;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public void Play(string stateName) => state = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;

        public bool enabled = true;

        /// <summary>Reading it gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!instanced) { shared = shared ? new Material(shared) : new Material(); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly System.Collections.Generic.Dictionary<int, float> weights = new System.Collections.Generic.Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out var v) ? v : 0f;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class Sprite : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>Each change of its text while the game runs prints a line: the game's screen here.</summary>
    public class Text : Graphic
    {
        string value = "";

        public string text
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                if (!Engine.loading) Engine.Print(name + ": " + value);
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>Calls its listeners when isOn changes, as the inspector's On Value Changed does.</summary>
    public class Toggle : Behaviour
    {
        bool on;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        System.Action<T0> listeners;
        public void AddListener(System.Action<T0> call) => listeners += call;
        public void Invoke(T0 arg) => listeners?.Invoke(arg);
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour { }
}

// Stand-in for the Unity engine's renderers, audio, animator and text mesh: they hold the values
// set on them, and nothing is drawn or heard.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        public Material material { get; private set; } = new Material();

        internal override void OnCloned()
        {
            material = new Material();
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;

        internal override void OnCloned()
        {
            parameters = new Dictionary<string, object>(parameters);
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out var value) && (bool)value;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }
    }

    /// <summary>
    /// Plays one clip at a time; it plays until stopped or replaced.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

// Stand-in for Unity's built-in components and assets: Camera, renderers, materials, sprites, particles, Animator, 2D colliders, audio.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5f;
        float? fixedAspect;
        public float aspect
        {
            get => fixedAspect ?? Screen.width * rect.width / (Screen.height * rect.height);
            set => fixedAspect = value;
        }

        // An orthographic view: half its height is orthographicSize.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(0.5f + l.x / (2 * orthographicSize * aspect), 0.5f + l.y / (2 * orthographicSize), l.z);
        }
    }

    public class Renderer : Component
    {
        Material instance;
        public bool enabled = true;
        public Material sharedMaterial;
        // Reading material gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (instance == null || sharedMaterial != instance)
                {
                    instance = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material();
                    sharedMaterial = instance;
                }
                return instance;
            }
            set { sharedMaterial = instance = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public readonly List<Vector3> positions = new List<Vector3>();
        public float startWidth = 1f;
        public int positionCount
        {
            get => positions.Count;
            set { while (positions.Count > value) positions.RemoveAt(positions.Count - 1); while (positions.Count < value) positions.Add(Vector3.zero); }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 p)
        {
            if (index < 0 || index >= positions.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            positions[index] = p;
        }
        public Vector3 GetPosition(int index) => index >= 0 && index < positions.Count ? positions[index] : Vector3.zero;
        /// <summary>
        /// The end width is ignored here, while Unity's SetWidth sets both ends.
        /// </summary>
        public void SetWidth(float start, float end) { startWidth = start; }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public Shader shader;
        public int renderQueue = -1;

        public Material() { }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; renderQueue = source.renderQueue;
            offsets = new Dictionary<string, Vector2>(source.offsets); scales = new Dictionary<string, Vector2>(source.scales);
        }

        /// <summary>
        /// The value is discarded here, while Unity stores it on the material.
        /// </summary>
        public void SetFloat(string n, float v) { }
        public void SetTextureOffset(string n, Vector2 v) { offsets[n] = v; }
        public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out var v) ? v : Vector2.zero;
        public void SetTextureScale(string n, Vector2 v) { scales[n] = v; }
        public Vector2 GetTextureScale(string n) => scales.TryGetValue(n, out var v) ? v : Vector2.one;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are dropped here, while Unity's texture keeps them.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Rect rect;
        /// <summary>
        /// Only the rect is kept here, and the texture and pivot that Unity's sprite holds are
        /// dropped.
        /// </summary>
        public static Sprite Create(Texture2D t, Rect r, Vector2 p) => new Sprite { rect = r };
    }

    public class ParticleSystem : Component
    {
        int count;
        public float startSize = 1f;
        public int particleCount => count;
        /// <summary>
        /// This only counts particles: none age or die as they do in Unity, and only Clear resets
        /// the count.
        /// </summary>
        public void Emit(int n) { if (n > 0) count += n; }
        public void Clear() { count = 0; }
    }

    public class Animator : Behaviour
    {
        public string currentState;
        public readonly List<string> playedStates = new List<string>();
        public float crossFadeDuration;  // the last cross-fade's duration (0 after a plain Play)
        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        /// <summary>
        /// Layer and normalized time are ignored here, while Unity uses them.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; playedStates.Add(stateName); crossFadeDuration = 0; }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); crossFadeDuration = transitionDuration; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    // isPlaying follows unscaled time: a clip whose length is set ends after that long unless looping; a clip of length 0 plays until stopped.
    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        public bool isPlaying => playing && (loop || clip.length <= 0 || Time.realtimeSinceStartup - startedAt < clip.length);
        // Play-on-awake: a source with a clip starts when its object becomes active and enabled.
        void OnEnable() { if (playOnAwake) Play(); }
        public void Play() { if (clip == null) return; playing = true; startedAt = Time.realtimeSinceStartup; }
        public void Stop() { playing = false; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var s = go.AddComponent<AudioSource>();
            s.clip = c; s.volume = volume; s.Play();
            Destroy(go, c != null && c.length > 0 ? c.length : 0f);
        }
    }
}

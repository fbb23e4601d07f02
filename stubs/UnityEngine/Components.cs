// Stand-in for Unity's built-in components and assets: Camera, renderers, materials, sprites, particles, Animator, 2D colliders, audio.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        float? fixedAspect;
        public float aspect
        {
            get => fixedAspect ?? Screen.width * rect.width / (Screen.height * rect.height);
            set => fixedAspect = value;
        }
        public void ResetAspect() { fixedAspect = null; }
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Half extents of the view at camera-space depth z.
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 h = Half(l.z);
            return new Vector3(0.5f + l.x / (2 * h.x), 0.5f + l.y / (2 * h.y), l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 h = Half(v.z);
            Vector3 l = new Vector3((v.x - 0.5f) * 2 * h.x, (v.y - 0.5f) * 2 * h.y, v.z);
            return transform.rotation * l + transform.position;
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3((s.x / Screen.width - rect.x) / rect.width, (s.y / Screen.height - rect.y) / rect.height, s.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
    }

    public class Renderer : Component
    {
        Material instance;
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";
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
        public Material[] sharedMaterials { get => sharedMaterial != null ? new[] { sharedMaterial } : new Material[0]; set => sharedMaterial = value.Length > 0 ? value[0] : null; }
        public Material[] materials { get => new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class LineRenderer : Renderer
    {
        public readonly List<Vector3> positions = new List<Vector3>();
        public float startWidth = 1f, endWidth = 1f;
        public bool useWorldSpace = true;
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount
        {
            get => positions.Count;
            set { while (positions.Count > value) positions.RemoveAt(positions.Count - 1); while (positions.Count < value) positions.Add(Vector3.zero); }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public void SetPosition(int index, Vector3 p)
        {
            if (index < 0 || index >= positions.Count) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            positions[index] = p;
        }
        public Vector3 GetPosition(int index) => index >= 0 && index < positions.Count ? positions[index] : Vector3.zero;
        public void SetPositions(Vector3[] ps) { positionCount = ps.Length; for (int i = 0; i < ps.Length; i++) positions[i] = ps[i]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public Shader shader;
        public int renderQueue = -1;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats); colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets); scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public bool HasProperty(string n) => floats.ContainsKey(n) || colors.ContainsKey(n) || textures.ContainsKey(n);
        public void SetFloat(string n, float v) { floats[n] = v; }
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0f;
        public void SetInt(string n, int v) { floats[n] = v; }
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetColor(string n, Color v) { colors[n] = v; }
        public Color GetColor(string n) => colors.TryGetValue(n, out var v) ? v : Color.white;
        public void SetTexture(string n, Texture v) { textures[n] = v; }
        public Texture GetTexture(string n) => textures.TryGetValue(n, out var v) ? v : null;
        public void SetTextureOffset(string n, Vector2 v) { offsets[n] = v; }
        public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out var v) ? v : Vector2.zero;
        public void SetTextureScale(string n, Vector2 v) { scales[n] = v; }
        public Vector2 GetTextureScale(string n) => scales.TryGetValue(n, out var v) ? v : Vector2.one;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Sprite() { }
        public Vector2 pivot;
        public static Sprite Create(Texture2D t, Rect r, Vector2 p) => new Sprite { texture = t, rect = r, pivot = p };
    }

    public class ParticleSystem : Component
    {
        int count;
        bool playing;
        public float startSize = 1f, startLifetime = 5f, startSpeed = 5f, startRotation, playbackSpeed = 1f;
        public Color startColor = Color.white;
        public bool loop = true;
        public bool isPlaying => playing;
        public bool isStopped => !playing && count == 0;
        public int particleCount => count;
        public void Emit(int n) { if (n > 0) count += n; }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Pause() { playing = false; }
        public void Clear() { count = 0; }
        public void Clear(bool withChildren) { Clear(); }
    }

    public class Animator : Behaviour
    {
        public string currentState;
        public readonly List<string> playedStates = new List<string>();
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f, crossFadeDuration;  // the last cross-fade's duration (0 after a plain Play)
        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; playedStates.Add(stateName); crossFadeDuration = 0; }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); crossFadeDuration = transitionDuration; }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName); }
        public void SetTrigger(string n) { parameters[n] = true; }
        public void ResetTrigger(string n) { parameters.Remove(n); }
        public void SetBool(string n, bool v) { parameters[n] = v; }
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && v is bool b && b;
        public void SetInteger(string n, int v) { parameters[n] = v; }
        public int GetInteger(string n) => parameters.TryGetValue(n, out var v) && v is int i ? i : 0;
        public void SetFloat(string n, float v) { parameters[n] = v; }
        public float GetFloat(string n) => parameters.TryGetValue(n, out var v) && v is float f ? f : 0f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f, mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic, simulated = true;
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 1;
        public int samples => (int)(length * frequency);
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    // isPlaying follows unscaled time: a clip whose length is set ends after that long unless looping; a clip of length 0 plays until stopped.
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public bool isPlaying => playing && !paused && (loop || clip.length <= 0 || Time.realtimeSinceStartup - startedAt < clip.length / Mathf.Max(pitch, 1e-3f));
        public float time => playing ? Time.realtimeSinceStartup - startedAt : 0f;
        // Play-on-awake: a source with a clip starts when its object becomes active and enabled.
        void OnEnable() { if (playOnAwake) Play(); }
        public void Play() { if (clip == null) return; playing = true; paused = false; startedAt = Time.realtimeSinceStartup; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { playing = paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShots.Add(c); }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { PlayClipAtPoint(c, position, 1f); }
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

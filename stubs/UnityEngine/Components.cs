// Stand-in for Unity's built-in components and assets (Camera, renderers, audio, animation, particles, CanvasGroup, Sprite, clips...): they keep their state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();

        /// <summary>
        /// New cameras start orthographic here, while a camera added in Unity starts with a
        /// perspective projection.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in all) if (c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        internal override void Attached() { all.Add(this); }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Every camera is mapped as orthographic, whatever orthographic says, while Unity
            // projects a perspective camera through its frustum; with size 5 on a 16:9 screen, the
            // right edge lies about 8.9 units right of the camera.
            float h = orthographicSize, w = h * aspect;
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public static class RectTransformUtility
    {
        // Screen point -> world through the camera (null: Camera.main) -> onto the rect's plane -> the rect's local x,y.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (cam == null) cam = Camera.main;
            if (cam == null || rect == null) return false;
            Vector3 w = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            Vector3 f = cam.transform.forward, n = rect.rotation * Vector3.forward;
            float d = Vector3.Dot(f, n);
            if (Mathf.Abs(d) > 1e-6f) w += f * (Vector3.Dot(rect.position - w, n) / d);
            Vector3 l = rect.InverseTransformPoint(w);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public sealed class Animator : Behaviour
    {
        public string playingState { get; private set; }
        public void Play(string stateName) { playingState = stateName; }
        /// <summary>
        /// The layer is ignored and only the state name is kept.
        /// </summary>
        public void Play(string stateName, int layer) { playingState = stateName; }
    }

    public sealed class Animation : Behaviour
    {
        public string playingClip { get; private set; }
        public bool isPlaying { get { return playingClip != null; } }
        public bool Play() { playingClip = ""; return true; }
        public bool Play(string animation) { playingClip = animation; return true; }
        public void CrossFade(string animation) { playingClip = animation; }
        public void CrossFade(string animation, float fadeLength) { playingClip = animation; }
        public bool IsPlaying(string name) { return playingClip == name; }
        public void Stop() { playingClip = null; }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
    }

    // A non-looping sound plays for its clip's length of unscaled time; a looping one until Stop.
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        double startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        AudioClip shot;
        double shotAt;
        /// <summary>
        /// Pitch is ignored here, so a clip counts as playing for its full length, while in Unity a
        /// higher pitch plays it faster and ends it sooner.
        /// </summary>
        public bool isPlaying { get { return (playing && (loop || Time.unscaledD <= startedAt + (clip != null ? clip.length : 0) + 1e-9)) || (shot != null && Time.unscaledD <= shotAt + shot.length + 1e-9); } }

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledD;
        }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip clip) { shot = clip; shotAt = Time.unscaledD; }
        
        internal override void Wake() { if (playOnAwake && clip != null && enabled && !playing) Play(); }
        internal override void Sleep() { playing = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public class ScriptableObject : Object { }

    public sealed class Sprite : Object { }

    public class Texture : Object { }

    public sealed class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public override string ToString() { return text; }
    }
}

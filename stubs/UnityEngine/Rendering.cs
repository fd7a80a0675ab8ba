// Stand-in for Unity's rendering, animation and audio components (Renderer, SpriteRenderer, TrailRenderer,
// LineRenderer, Camera, Canvas, CanvasGroup, ParticleSystem, Animator, Animation, AudioSource) and assets
// (Sprite, Texture, Material, TextAsset, AudioClip): they hold their settings and draw or play nothing.
// Camera maps world and screen points orthographically; effects and clips count as playing for their duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] _positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// Defaults to true in this stub; a camera newly added in Unity is perspective, with
        /// orthographic false.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The camera on the object named "Main Camera", else the first live camera.</summary>
        public static Camera main
        {
            // Unity picks by the MainCamera tag, not the object name, and gives null when no
            // enabled camera has that tag; this stub falls back to the first active camera.
            get
            {
                Camera first = null;
                foreach (GameObject go in Engine.objects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera == null || !camera.isActiveAndEnabled || !go.InScene) continue;
                    if (go.name == "Main Camera") return camera;
                    if (first == null) first = camera;
                }
                return first;
            }
        }

        private float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        /// <summary>
        /// Always orthographic around the camera position here, ignoring rotation, fieldOfView and
        /// the orthographic flag, unlike Unity, which applies rotation and projects in perspective
        /// when orthographic is false.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - p.y) / UnitsPerPixel + Screen.height / 2f, position.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                p.y + (position.y - Screen.height / 2f) * UnitsPerPixel, p.z + position.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }

        /// <summary>
        /// Does nothing in this stub; Unity brings every canvas up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts { get; set; } = true;
        public float alpha { get; set; } = 1f;
    }

    public sealed class ParticleSystem : Component
    {
        private float _endTime = -1f;

        /// <summary>How long one Play lasts, in seconds.</summary>
        public float duration { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get { return Time.time < _endTime; } }

        public void Play() { _endTime = Time.time + duration; }
        public void Stop() { _endTime = -1f; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        private string _state = string.Empty;

        public void Play(string stateName) { _state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = _state }; }
    }

    public sealed class Animation : Behaviour
    {
        private string _clip;
        private float _endTime = -1f;

        /// <summary>How long a clip plays, in seconds.</summary>
        public float clipLength = 1f;

        public bool Play(string animation)
        {
            _clip = animation;
            _endTime = Time.time + clipLength;
            return true;
        }

        public bool IsPlaying(string name) { return _clip == name && Time.time < _endTime; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
    }

    public sealed class Sprite : Object
    {
        private readonly Texture2D _texture = new Texture2D();

        public Rect rect { get { return new Rect(0f, 0f, _texture.width, _texture.height); } }
        public Texture2D texture { get { return _texture; } }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(byte[] bytes) { _bytes = bytes; }

        public byte[] bytes { get { return _bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>Plays nothing; it keeps its clip, volume and loop, and the volume it last played at.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>The volume the last clip was started at (not Unity API; what a listener would hear).</summary>
        public float lastVolume { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, even with no clip or after a clip ends; in Unity it
        /// turns false when a non-looping clip finishes.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            lastVolume = volume;
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastVolume = volume * volumeScale;
        }
    }
}

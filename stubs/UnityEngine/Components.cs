// Stand-in for UnityEngine's built-in components and assets: renderers, Camera, Collider2D,
// Animator, AudioSource (each sound is logged), blank assets, JPEG encoding, Graphics and
// RectTransformUtility. Nothing is drawn.
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private string layer = "Default";
        [SerializeField] private int order;

        public string sortingLayerName { get => layer; set => layer = value; }
        public int sortingOrder { get => order; set => order = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color tint = Color.white;
        [SerializeField] private Sprite image;

        public Color color { get => tint; set => tint = value; }
        public Sprite sprite { get => image; set => image = value; }
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float size = 10;

        public float orthographicSize { get => size; set => size = value; }

        private static Camera cached;

        public static Camera main
        {
            get
            {
                if (cached && cached.go.activeInHierarchy) return cached;
                foreach (var c in Object.FindObjectsOfType<Camera>())
                    if (c.tag == "MainCamera") return cached = c;
                return null;
            }
        }
    }

    public class Collider2D : Behaviour { }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Play does nothing here; Unity's Animator switches to the state with the given hash.
        /// </summary>
        public void Play(int stateNameHash) { }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private float level = 1;

        public bool mute { get; set; }
        public float volume { get => level; set => level = Mathf.Clamp(value, 0, 1); }
        public AudioClip clip { get; set; }

        public void Play()
        {
            if (clip) Player.Log($"[music] {clip.assetPath ?? clip.name}{Describe()}");
        }

        public void PlayOneShot(AudioClip audioClip) => Player.Log($"[sound] {audioClip.assetPath ?? audioClip.name}{Describe()}");

        private string Describe() => mute ? " (muted)" : level < 1 ? $" (volume {level:0.##})" : string.Empty;
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        internal int width = 64, height = 64;
    }

    public class RenderTexture : Texture { }

    public class Material : Object
    {
        /// <summary>
        /// Both setters discard their values here; Unity stores them in the material's shader
        /// properties.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Blit copies nothing here; Unity renders source through the material into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class ImageConversion
    {
        /// <summary>JPEG bytes of the texture; a blank texture encodes as plain white.</summary>
        public static byte[] EncodeToJPG(this Texture2D tex)
        {
            var pixels = new byte[tex.width * tex.height * 4];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = 255;
            using var stream = new MemoryStream();
            new ImageWriter().WriteJpg(pixels, tex.width, tex.height, ColorComponents.RedGreenBlueAlpha, stream, 75);
            return stream.ToArray();
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point of a world position seen by an orthographic camera.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (!cam) return worldPoint;
            var size = cam.orthographicSize;
            var offset = worldPoint - cam.transform.position;
            var scale = Screen.height / 2 / size;
            return new Vector2(Screen.width / 2 + offset.x * scale, Screen.height / 2 + offset.y * scale);
        }
    }
}

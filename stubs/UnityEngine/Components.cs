// Stand-in for the game engine: the built-in components the scripts use (Animator parameters,
// audio, sprites and textures as blank placeholders, 2D box colliders with a point test, the
// camera's fixed screen mapping, canvases) and immediate-mode GUI calls that draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Keeps the parameters; no clips play, so the host fires animation events itself.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetInteger(string name, int value) => parameters[name] = value;

        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
    }

    public class AudioClip : Object
    {
    }

    // Nothing is heard; each one-shot is recorded in EngineHost.Played.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Engine.played.Add(clip);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Takes the size from a PNG header; anything else gives the engine's 8x8 error texture.
        public bool LoadImage(byte[] data)
        {
            bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            width = png ? BigEndian(data, 16) : 8;
            height = png ? BigEndian(data, 20) : 8;
            return png;
        }

        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour
    {
    }

    // Size and offset are in world units; the object's scale is not applied.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;
    }

    public static class Physics2D
    {
        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results)
        {
            int n = 0;
            foreach (BoxCollider2D box in Engine.Live<BoxCollider2D>().Where(b => b.enabled))
            {
                Vector2 c = (Vector2)box.transform.position + box.offset;
                if (n < results.Length && System.Math.Abs(point.x - c.x) <= box.size.x / 2 && System.Math.Abs(point.y - c.y) <= box.size.y / 2)
                {
                    results[n++] = box;
                }
            }
            return n;
        }
    }

    // Fixed mapping: 100 pixels per world unit, world origin at the centre of the 1280x720 screen.
    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 100f;

        // The first live camera, or a new "Main Camera" object in the scene when there is none.
        public static Camera main => Engine.Live<Camera>().FirstOrDefault() ?? new GameObject("Main Camera").AddComponent<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 p) =>
            new Vector3(p.x * PixelsPerUnit + Screen.width / 2f, p.y * PixelsPerUnit + Screen.height / 2f, p.z);

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit, (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
        }
    }
}

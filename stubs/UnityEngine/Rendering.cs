// Stand-in for the Unity engine (not Unity itself): cameras with a perspective projection over the
// 1280x720 screen, box colliders for raycasts, and plain renderers, lights, particles, textures
// and GUI labels that keep their values; images are blank.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        /// <summary>
        /// The first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Host.Live.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera"); }
        }

        float Tan { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (2 * pos.x / Screen.width - 1) * Tan * Aspect;
            float y = (2 * pos.y / Screen.height - 1) * Tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = (local.x / (local.z * Tan * Aspect) + 1) * 0.5f * Screen.width;
            float y = (local.y / (local.z * Tan) + 1) * 0.5f * Screen.height;
            return new Vector3(x, y, local.z);
        }

        /// <summary>
        /// Does nothing, where Unity renders the camera's view to its target.
        /// </summary>
        public void Render() { }
    }

    public class GUILayer : Behaviour { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// An axis-aligned box: centre and size are scaled by the transform, its rotation is left out.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Unlike Unity, the box does not turn with the object.
        /// </summary>
        internal bool Hit(Ray ray, out float distance)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(scale, center);
            Vector3 half = Vector3.Scale(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)), size) * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - half.x, c.y - half.y, c.z - half.z };
            float[] hi = { c.x + half.x, c.y + half.y, c.z + half.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = Math.Max(near, 0);
            return near <= far && far >= 0;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the nearest enabled box collider of an active object.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            // Only box colliders can be hit, where Unity tests every kind of collider.
            foreach (BoxCollider box in Host.Live.OfType<BoxCollider>())
            {
                float distance;
                if (box.enabled && box.gameObject.activeInHierarchy && box.Hit(ray, out distance) && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = box, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] materialList = { new Material() };

        /// <summary>
        /// The renderer's own materials; a copy made by Instantiate has its own.
        /// </summary>
        public Material[] materials { get { return materialList; } set { materialList = value; } }
        public Material material { get { return materialList[0]; } set { materialList[0] = value; } }

        internal override void Cloned()
        {
            materialList = materialList.Select(m => new Material { color = m.color, mainTextureOffset = m.mainTextureOffset }).ToArray();
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    /// <summary>
    /// Plays for its duration; Emit counts the particles sent out.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public int emitted;
        float playedAt = float.NegativeInfinity;

        public bool isPlaying { get { return Time.time < playedAt + duration; } }

        public void Play() { playedAt = Time.time; }
        public void Stop() { playedAt = float.NegativeInfinity; }
        /// <summary>
        /// Only adds to the count; no particles are made, unlike Unity.
        /// </summary>
        public void Emit(int count) { emitted += count; }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public float characterSize = 1;
    }

    public class Sprite : Object { }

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

        /// <summary>
        /// The image is not decoded; the texture stays blank. False for no data.
        /// </summary>
        public bool LoadImage(byte[] data) { return data.Length > 0; }
        /// <summary>
        /// Both do nothing; Unity copies pixels from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToJPG()
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                // The JPEG is a blank image of the texture's size.
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth argument is ignored.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Keeps the text for this frame's screen.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Host.Labels.Add(text); }
    }
}

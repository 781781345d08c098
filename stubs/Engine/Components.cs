// Stand-in for the game engine's built-in components: the orthographic camera, the plain 2D physics
// parts (Rigidbody2D and the circle and box trigger colliders), and the renderer, UI, particle,
// animation and audio components. Rendering and sound are not rebuilt: those hold their values.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect => Screen.width / (float)Screen.height;

        static Camera current;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                if (!(current && current.enabled && current.gameObject.activeInHierarchy && current.CompareTag("MainCamera")))
                {
                    current = EngineHost.FindAll<Camera>().Find(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
                }
                return current;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (screen.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (screen.y / Screen.height - 0.5f) * 2 * orthographicSize,
                c.z + screen.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 c = transform.position;
            return new Vector3(
                (world.x - c.x) / (2 * orthographicSize * aspect) + 0.5f,
                (world.y - c.y) / (2 * orthographicSize) + 0.5f,
                world.z - c.z);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float drag;
        public float gravityScale = 1;
        public float angularVelocity;
        public float mass = 1;

        /// <summary>A force over one physics step.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
            {
                velocity = velocity + force * (Time.fixedDeltaTime / mass);
            }
        }
    }

    /// <summary>
    /// A trigger area in world space; rotation is ignored.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Vector2 Center => transform.position + Vector3.Scale(transform.lossyScale, offset);

        internal abstract Vector2 HalfSize { get; }

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D a && other is CircleCollider2D b)
            {
                return (a.Center - b.Center).magnitude < a.WorldRadius + b.WorldRadius;
            }
            if (this is BoxCollider2D && other is BoxCollider2D)
            {
                Vector2 d = Center - other.Center, h = HalfSize + other.HalfSize;
                return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
            }
            var circle = (CircleCollider2D)(this is CircleCollider2D ? this : other);
            Collider2D box = circle == this ? other : this;
            Vector2 c = circle.Center, bc = box.Center, bh = box.HalfSize;
            var nearest = new Vector2(Mathf.Clamp(c.x, bc.x - bh.x, bc.x + bh.x), Mathf.Clamp(c.y, bc.y - bh.y, bc.y + bh.y));
            return (c - nearest).magnitude < circle.WorldRadius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override Vector2 HalfSize => new Vector2(WorldRadius, WorldRadius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 HalfSize => new Vector2(Math.Abs(size.x * transform.lossyScale.x) / 2, Math.Abs(size.y * transform.lossyScale.y) / 2);
    }

    /// <summary>
    /// A blank image of a given size in world units.
    /// </summary>
    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(string name, float width = 1, float height = 1)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        internal bool? wasVisible;

        /// <summary>The sprite's size scaled by the object's world scale, around its position.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = sprite == null ? Vector3.zero : sprite.bounds.size, scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x * scale.x), Math.Abs(s.y * scale.y), 0));
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5;
        public int clearCount;

        public void Clear()
        {
            // Clear only counts its calls here; Unity's removes the points the trail has drawn.
            clearCount++;
        }
    }

    /// <summary>
    /// Nothing is drawn: a started system (played, or its object turning active when it plays on
    /// awake) is alive for its duration in scaled time, then not.
    /// </summary>
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying;
        public float duration = 5;
        public bool playOnAwake = true;
        float startedAt;
        bool wasActive;

        public void Play()
        {
            isPlaying = true;
            startedAt = Time.time;
        }

        public void Stop()
        {
            // After Stop, IsAlive is false at once here; in Unity it stays true until the
            // particles already emitted have died.
            isPlaying = false;
        }

        public bool IsAlive()
        {
            return isPlaying && Time.time - startedAt < duration;
        }

        /// <summary>Called as the object's active state may change.</summary>
        internal void Sync()
        {
            bool active = gameObject.activeInHierarchy;
            if (active && !wasActive && playOnAwake)
            {
                Play();
            }
            wasActive = active;
        }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Animation : Behaviour
    {
        public int playCount;

        public bool Play()
        {
            // Play only counts its calls and always returns true here; Unity's returns false when
            // there is no default clip to play.
            playCount++;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        public void Play()
        {
            // isPlaying stays true until Stop here, unlike Unity, where it turns false when the
            // clip ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}

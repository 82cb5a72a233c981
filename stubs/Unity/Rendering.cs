// Stand-in for Unity's rendering, effects, sound and physics components (not Unity): a plain stand-in
// for Material, Texture, Texture2D, Sprite, Renderer, MeshRenderer, ParticleSystem, Animation,
// AnimationClip, AudioSource, AudioClip and Rigidbody. Nothing is drawn or heard: they keep the state
// the game writes so the host and tests can read it; PlayOneShot prints "[sound] <clip name>".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        /// <summary>Stand-in-only constructor (Unity makes sprites with Sprite.Create).</summary>
        public Sprite()
        {
        }
    }

    /// <summary>Named shader properties kept in dictionaries; color is "_Color", mainTexture "_MainTex".</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

        /// <summary>Stand-in-only constructor (Unity builds a material from a shader).</summary>
        public Material(string name)
        {
            this.name = name;
        }

        /// <summary>Copies every property and the name.</summary>
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            matrices = new Dictionary<string, Matrix4x4>(source.matrices);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public bool HasProperty(string name) =>
            colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name)
            || offsets.ContainsKey(name) || matrices.ContainsKey(name);

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.clear;

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;

        public void SetMatrix(string name, Matrix4x4 value) => matrices[name] = value;
        public Matrix4x4 GetMatrix(string name) => matrices.TryGetValue(name, out Matrix4x4 m) ? m : Matrix4x4.identity;
    }

    /// <summary>
    /// sharedMaterial(s) are the assigned materials; material(s) give the renderer its own copy
    /// (name + " (Instance)") the first time they are read while the slot holds a material the
    /// renderer did not create itself, and store that copy in the slot.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField]
        Material[] m_Materials = new Material[0];

        readonly HashSet<Material> ownInstances = new HashSet<Material>();

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                return OwnInstance(0);
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    OwnInstance(i);
                }
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        Material OwnInstance(int index)
        {
            Material current = m_Materials[index];
            if (current == null || ownInstances.Contains(current))
            {
                return current;
            }
            Material copy = new Material(current);
            copy.name = current.name + " (Instance)";
            ownInstances.Add(copy);
            m_Materials[index] = copy;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Play only sets a flag (with the child particle systems by default).</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        Color m_StartColor = Color.white;

        bool playing;

        public bool isPlaying => playing;

        public Color startColor
        {
            get => m_StartColor;
            set => m_StartColor = value;
        }

        public void Play() => Play(true);

        public void Play(bool withChildren) => SetPlaying(true, withChildren);

        void SetPlaying(bool value, bool withChildren)
        {
            playing = value;
            if (withChildren)
            {
                foreach (Transform child in transform)
                {
                    foreach (Component c in child.gameObject.components)
                    {
                        if (c is ParticleSystem ps)
                        {
                            ps.SetPlaying(value, true);
                        }
                    }
                }
            }
        }
    }

    public sealed class AnimationClip : Object
    {
    }

    /// <summary>Remembers which clip was last played; clips never end by themselves.</summary>
    public sealed class Animation : Behaviour
    {
        [SerializeField]
        AnimationClip m_Animation;

        string playing;

        /// <summary>Plays the default clip (its name, or "" when no clip is set).</summary>
        public bool Play()
        {
            playing = m_Animation != null ? m_Animation.name : string.Empty;
            return true;
        }

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public void Stop()
        {
            playing = null;
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Stand-in-only constructor (Unity loads clips as assets).</summary>
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Prints "[sound] &lt;clip name&gt;" when the source is active and enabled.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Console.WriteLine("[sound] " + clip.name);
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>No collisions: the frame loop adds gravity to the velocity and moves the transform.</summary>
    public sealed class Rigidbody : Component
    {
        [SerializeField]
        float m_Mass = 1f;

        [SerializeField]
        bool m_UseGravity = true;

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / m_Mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / m_Mass;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
            }
        }

        internal void Move(float deltaTime)
        {
            if (m_UseGravity)
            {
                velocity += new Vector3(0f, -9.81f, 0f) * deltaTime;
            }
            transform.position += velocity * deltaTime;
        }
    }
}

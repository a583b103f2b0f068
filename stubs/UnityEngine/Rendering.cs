// Stands in for the Unity engine: materials, renderers, cameras and render textures hold their
// values, and no pixel is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        /// <summary>
        /// This always returns a new shader with the given name, never null, whereas Unity returns
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public sealed class Material : Object
    {
        readonly Dictionary<string, Color> colours = new Dictionary<string, Color>();

        public Material(Shader shader) => this.shader = shader;

        public Shader shader { get; }

        public Color GetColor(string name) => colours.GetValueOrDefault(name);
        public void SetColor(string name, Color value) => colours[name] = value;
    }

    public sealed class MeshRenderer : Component
    {
        public Material[] materials { get; set; } = new Material[0];
        public bool enabled { get; set; } = true;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public sealed class Camera : Component
    {
        public RenderTexture targetTexture { get; set; }

        public void Render()
        {
            if (targetTexture != null)
                targetTexture.renders++;
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32,
    }

    public sealed class RenderTexture : Object
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            name = $"render texture {width}x{height}";
        }

        public int width { get; }
        public int height { get; }

        // How many times a camera has rendered into it.
        public int renders { get; internal set; }

        public void Release()
        {
        }
    }

    public static class Graphics
    {
        // The texture last shown on the screen.
        public static RenderTexture screen { get; internal set; }

        public static void Blit(RenderTexture source, RenderTexture dest)
        {
            if (dest == null)
                screen = source;
        }
    }
}

// A stand-in for the Unity engine: assets and Resources.Load, which reads the files under the
// Resources folder beside the program (PNG sizes, text, OBJ meshes; other assets are blank).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase))
                : null;
            if (file == null)
            {
                return null;
            }
            Object asset;
            if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Sprite))
            {
                // A PNG holds its width and height big-endian at bytes 16 and 20.
                var bytes = File.ReadAllBytes(file);
                var texture = new Texture2D(ReadInt(bytes, 16), ReadInt(bytes, 20)) { name = Path.GetFileName(path) };
                asset = typeof(T) == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            else if (typeof(T) == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllText(file));
            }
            else if (typeof(T) == typeof(Mesh))
            {
                asset = ReadObj(File.ReadAllLines(file));
            }
            else
            {
                // Other types come back as empty instances with none of the file's data, while
                // Unity loads the asset itself.
                asset = (Object)Activator.CreateInstance(typeof(T), true);
            }
            asset.name = Path.GetFileName(path);
            return (T)asset;
        }

        private static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        /// <summary>The "v x y z" and "f a b c" lines of a Wavefront OBJ (indices from 1).</summary>
        private static Mesh ReadObj(string[] lines)
        {
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            foreach (var line in lines)
            {
                var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 4 && parts[0] == "v")
                {
                    var v = parts.Skip(1).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                    vertices.Add(new Vector3(v[0], v[1], v[2]));
                }
                else if (parts.Length == 4 && parts[0] == "f")
                {
                    triangles.AddRange(parts.Skip(1).Select(p => int.Parse(p.Split('/')[0]) - 1));
                }
            }
            return new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
        }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D blackTexture { get; } = new Texture2D(4, 4) { name = "black" };
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>Its size in world units, at 100 pixels a unit, centred on the pivot.</summary>
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot and texture are dropped, so bounds stay centred, while in Unity the pivot
            // moves the sprite's bounds.
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; } = new Texture2D(1, 1);
        public Color color { get; set; } = Color.white;
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class AudioClip : Object
    {
    }
}

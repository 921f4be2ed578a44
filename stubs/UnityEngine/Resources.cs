// Stand-in for Unity's Resources, TextAsset and textures (UnityEngine): text from the output's Resources/ folder.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class Texture : Object
    {
    }

    // A blank placeholder named by its resource path.
    public class Texture2D : Texture
    {
    }

    public static class Resources
    {
        // A TextAsset from Resources/<path>.json or .txt; a texture is a placeholder; null if missing.
        public static Object Load(string path, Type type)
        {
            if (typeof(Texture).IsAssignableFrom(type))
                return new Texture2D { name = path };
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }
}

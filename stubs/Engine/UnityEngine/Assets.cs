// Stand-in for UnityEngine's asset types (the engine is not on these machines): TextAsset (file text),
// AudioClip (silent: nothing is played here), Texture/Texture2D (blank), Shader (by name) and Material.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }

    public class AudioClip : Object { }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        // Shaders are named assets; every name is known here (no shader is compiled).
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
        }
        public Shader shader { get; set; }
    }

    public sealed class MaterialPropertyBlock
    {
        public void SetColor(string name, Color value) { }
    }
}

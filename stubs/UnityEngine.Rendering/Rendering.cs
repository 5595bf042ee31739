// Stand-in for the render pipeline (UnityEngine.Rendering), the audio mixer (UnityEngine.Audio) and
// namespaces the scripts import without using anything from them.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject { }

    public class Volume : MonoBehaviour
    {
        public float weight = 1f;
    }
}

namespace UnityEngine.Rendering.UI
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}

namespace UnityUtils
{
    internal static class NamespacePlaceholder { }
}

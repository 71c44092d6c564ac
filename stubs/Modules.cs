// A stand-in for the Unity engine's modules that src/ uses: UI sliders and their events, TextMesh Pro
// text, 2D lights and scene loading. Only the members that src/ and the host call.
using System.Collections.Generic;

namespace UnityEngine.Audio { }

namespace UnityEngine.Serialization { }

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        float current;

        /// <summary>Kept within minValue..maxValue; a change calls onValueChanged with the new value.</summary>
        public float value
        {
            get => current;
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Component
    {
        public float intensity = 1, pointLightOuterRadius = 1;
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame; the last call in a frame wins.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
    }
}

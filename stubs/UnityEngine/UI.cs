// Plain stand-in for the engine's UI: a slider and a text.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        public float maxValue = 1;
        public float value { get => current; set => current = Mathf.Clamp(value, 0, maxValue); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}

// Stand-in for the Unity engine's UI package: graphics, buttons, sliders and layout. Not the engine.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Something drawn on a canvas; CrossFadeAlpha moves its drawn alpha to a target over time.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        private float fadeFrom = 1f;
        private float fadeTo = 1f;
        private float fadeDuration;
        private float fadeElapsed;
        private bool fadeIgnoresTimeScale;

        /// <summary>
        /// The alpha the cross fade has reached (stand-in for the canvas renderer's alpha).
        /// </summary>
        public float alpha
        {
            get { return fadeDuration <= 0 || fadeElapsed >= fadeDuration ? fadeTo : fadeFrom + (fadeTo - fadeFrom) * (fadeElapsed / fadeDuration); }
        }

        public void CrossFadeAlpha(float targetAlpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = alpha;
            fadeTo = targetAlpha;
            fadeDuration = duration;
            fadeElapsed = 0;
            fadeIgnoresTimeScale = ignoreTimeScale;
        }

        protected virtual void Update()
        {
            fadeElapsed += fadeIgnoresTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        private float sliderValue;

        /// <summary>
        /// Kept between minValue and maxValue; a change calls onValueChanged.
        /// </summary>
        public float value
        {
            get { return sliderValue; }
            set
            {
                float clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped == sliderValue)
                {
                    return;
                }
                sliderValue = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }
}

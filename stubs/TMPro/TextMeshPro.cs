// Stand-in for TextMeshPro: a text with rich-text tags, a visible-character limit and a height. Not the package.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public char character;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public class TMP_Text : MaskableGraphic
    {
        private static readonly Regex tag = new Regex("<[^<>]+>");
        private string textValue = "";
        /// <summary>
        /// This stub never reads it, so every character counts and shows; TextMesh Pro limits the
        /// characters it draws to this number.
        /// </summary>
        public int maxVisibleCharacters = 99999;
        public float lineHeight = 20f;
        public float characterWidth = 10f;
        private TMP_TextInfo parsedInfo = new TMP_TextInfo();

        public string text
        {
            get { return textValue; }
            set
            {
                textValue = value ?? "";
                ForceMeshUpdate();
            }
        }

        public TMP_TextInfo textInfo
        {
            get { return parsedInfo; }
        }

        /// <summary>
        /// The text without its rich-text tags.
        /// </summary>
        public string GetParsedText()
        {
            return tag.Replace(textValue, "");
        }

        public void ForceMeshUpdate()
        {
            string parsed = GetParsedText();
            parsedInfo = new TMP_TextInfo
            {
                characterCount = parsed.Length,
                characterInfo = parsed.Select(c => new TMP_CharacterInfo { character = c }).ToArray()
            };
        }

        /// <summary>
        /// Lines of the parsed text at the rect's width, times the line height.
        /// </summary>
        public float preferredHeight
        {
            get
            {
                // Estimated from a fixed width per character and a fixed height per line, with no
                // font, unlike TextMesh Pro, which measures the glyphs.
                RectTransform rect = GetComponent<RectTransform>();
                float width = rect != null ? rect.sizeDelta.x : 400f;
                int perLine = System.Math.Max(1, (int)(width / characterWidth));
                int lines = GetParsedText().Split('\n').Sum(line => System.Math.Max(1, (line.Length + perLine - 1) / perLine));
                return textValue.Length == 0 ? 0 : lines * lineHeight;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

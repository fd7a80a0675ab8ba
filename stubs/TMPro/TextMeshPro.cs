// Stand-in for TextMesh Pro (plug-in, not rebuilt): text components that hold their text, colour, font, size and
// alignment, and find <link="id">…</link> tags under a point with a plain monospace layout (characters
// fontSize/2 wide, lines fontSize high, wrapped at the RectTransform's width from its top-left corner).
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// The text setter reparses at once through ForceMeshUpdate. FindIntersectingLink maps a point
    /// to a visible-character index with CharacterAt, then matches that index against each link's
    /// start and length.
    /// </summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Left = 4097,
        Center = 4098,
        Right = 4100
    }

    /// <summary>A font asset; loaded from Resources as a blank placeholder named after its path.</summary>
    public class TMP_FontAsset : Object
    {
    }

    public struct TMP_LinkInfo
    {
        internal string linkId;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        public string GetLinkID() { return linkId; }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        internal string visibleText = string.Empty;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex Tag = new Regex("<(/?)([a-zA-Z]+)(?:=\"?([^\">]*)\"?)?[^>]*>");
        private string _text = string.Empty;
        private TMP_TextInfo _textInfo = new TMP_TextInfo();

        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float characterSpacing { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public TMP_TextInfo textInfo { get { return _textInfo; } }

        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                // textInfo is rebuilt on every set here, while TextMesh Pro parses new text only
                // at its next mesh update unless ForceMeshUpdate is called.
                ForceMeshUpdate();
            }
        }

        /// <summary>Re-reads the text's links and visible characters.</summary>
        public void ForceMeshUpdate()
        {
            TMP_TextInfo info = new TMP_TextInfo();
            StringBuilder visible = new StringBuilder();
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            int at = 0;
            TMP_LinkInfo open = new TMP_LinkInfo();
            foreach (Match match in Tag.Matches(_text))
            {
                visible.Append(_text, at, match.Index - at);
                at = match.Index + match.Length;
                if (match.Groups[2].Value != "link") continue;
                if (match.Groups[1].Value == "/")
                {
                    open.linkTextLength = visible.Length - open.linkTextfirstCharacterIndex;
                    links.Add(open);
                }
                else
                {
                    open = new TMP_LinkInfo { linkId = match.Groups[3].Value, linkTextfirstCharacterIndex = visible.Length };
                }
            }
            visible.Append(_text, at, _text.Length - at);
            info.visibleText = visible.ToString();
            info.linkInfo = links.ToArray();
            _textInfo = info;
        }

        /// <summary>The visible character under a world point, or -1.</summary>
        internal int CharacterAt(Vector3 world)
        {
            RectTransform rect = transform as RectTransform;
            float width = rect != null ? rect.sizeDelta.x : 0f;
            float height = rect != null ? rect.sizeDelta.y : 0f;
            float charWidth = fontSize / 2f + characterSpacing;
            float x = world.x - (transform.position.x - width / 2f);
            float y = transform.position.y + height / 2f - world.y;
            if (x < 0f || y < 0f || charWidth <= 0f) return -1;
            // Alignment is never read and lines break mid-word at perLine characters, while
            // TextMesh Pro places lines by alignment and wraps at words.
            int line = (int)(y / fontSize), column = (int)(x / charWidth);
            int perLine = width > 0f ? Mathf.Max(1, (int)(width / charWidth)) : int.MaxValue / 2;
            if (column >= perLine) return -1;
            List<int> lineStarts = new List<int>();
            List<int> lineEnds = new List<int>();
            string visible = _textInfo.visibleText;
            int from = 0;
            foreach (string paragraph in visible.Split('\n'))
            {
                int offset = 0;
                do
                {
                    lineStarts.Add(from + offset);
                    lineEnds.Add(from + Mathf.Min(paragraph.Length, offset + perLine));
                    offset += perLine;
                }
                while (offset < paragraph.Length);
                from += paragraph.Length + 1;
            }
            if (line >= lineStarts.Count) return -1;
            int index = lineStarts[line] + column;
            return index < lineEnds[line] ? index : -1;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public static class TMP_TextUtilities
    {
        /// <summary>The index in textInfo.linkInfo of the link under a screen position, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            Vector3 world = camera != null ? camera.ScreenToWorldPoint(position) : position;
            int character = text.CharacterAt(world);
            TMP_LinkInfo[] links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
            {
                if (character >= links[i].linkTextfirstCharacterIndex && character < links[i].linkTextfirstCharacterIndex + links[i].linkTextLength) return i;
            }
            return -1;
        }
    }
}

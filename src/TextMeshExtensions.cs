/*
 * Wraps and shrinks TextMesh text to fit a width and a height by measuring the renderer's bounds
 * after each piece of text is added. Each aligner first unparents the transform and sets unit
 * scale and no rotation, so the bounds are in plain world units, then restores all three. Word
 * breaking goes through the swappable LANG_PARSER, which splits on spaces by default or can be set
 * to the character-grouping Asian parser.
 */
global using Synergy.DevKit;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Synergy.DevKit {
public static class TextMeshExtensions
{

    public static void AlignWords(this TextMesh tm, float width, float height) {
        AlignWords(tm, width);
        // A height of zero or less skips the size fit and only wraps.
        if (height > 0)
            AlignTextSize(tm, width, height);
    }

    static void AlignTextSize(TextMesh tm, float width, float height) {
        /** 1 **/
        Vector3 scale = tm.transform.localScale;
        Transform parent = tm.transform.parent;
        tm.transform.parent = null;
        tm.transform.localScale = Vector3.one;
        Quaternion rotation = tm.transform.rotation;
        tm.transform.rotation = Quaternion.identity;

        /** 2 **/
        float textScale = scale.y;
        float textScaleX = scale.x;

        bool needsScaling = false;

        Bounds b = tm.renderer.bounds;
        if (b.size.y > height) {
            // Scales are ratios of the limit to the bounds measured at unit scale. With bounds 4
            // wide and 2 high, width 2 and height 3, only the width overflows, so textScaleX is
            // 0.5.
            textScale = height / tm.renderer.bounds.size.y;
            needsScaling = true;
        }

        Bounds b_ = tm.renderer.bounds;
        if (b_.size.x > width) {
            textScaleX = width / tm.renderer.bounds.size.x;
            needsScaling = true;
        }

        if (needsScaling) {
            // The smaller ratio goes to x and y alike, so the text keeps its proportions; z keeps
            // its original scale. Without overflow, the original scale comes back unchanged.
            scale.x = scale.y = Mathf.Min(textScaleX, textScale);
        }

        /** 3 **/
        tm.transform.rotation = rotation;
        tm.transform.parent = parent;
        // Reassigning parent keeps the world transform, so localScale is written last to end at
        // the value it had on entry.
        tm.transform.localScale = scale;
    }

    public static void AlignWords(this TextMesh tm, float width) { 
        AlignWords(tm, width, string.Empty);
    }

    /// <summary>
    /// Can be set to DoParseAsian for text without spaces between words.
    /// </summary>
    public static Action<TextMesh, float, string> LANG_PARSER = DoParseLatin;

    public static void AlignWords(this TextMesh tm, float width, string textOnEnter)
    {
        /** 1 **/
        Vector3 scale = tm.transform.localScale;
        Transform parent = tm.transform.parent;
        tm.transform.parent = null;
        tm.transform.localScale = Vector3.one;
        Quaternion rotation = tm.transform.rotation;
        tm.transform.rotation = Quaternion.identity;

        /**	2  **/
        LANG_PARSER(tm, width, textOnEnter);

        /**	3 **/
        tm.transform.rotation = rotation;
        tm.transform.parent = parent;
        tm.transform.localScale = scale;
    }

    public static void DoParseLatin(TextMesh tm, float width, string textOnEnter)
    {
        // tm.text serves as a measuring buffer: each word is appended and measured. If the bounds
        // stay under width, the word joins the line; otherwise it starts a new line prefixed with
        // textOnEnter. The first word always stays on the first line, however wide.
        Queue<string> words = new Queue<string>(tm.text.Split(' '));

        tm.text = string.Empty;

        string line = string.Empty;
        if (words.Count > 0)
        {
            line = words.Dequeue();
            tm.text = line;
        }

        while (words.Count > 0)
        {
            string word = words.Dequeue();
            tm.text += " " + word;


            if (tm.renderer.bounds.size.x < width)
            {
                line += " " + word;
            }
            else
            {
                line += "\n" + textOnEnter + word;
                tm.text = line;
            }
        }

        tm.text = line;
    }

    static char[] s_asianSep = new char[] { '，', '、', '。', '！', '？', '：', '一', '…' };
    static char[] s_latinNoBraker = new char[] { '(', ')', ':' };

    public static void DoParseAsian(TextMesh tm, float width, string textOnEnter) {
        string content = tm.text;
        tm.text = string.Empty;

        string line = string.Empty;
        string word = string.Empty;

        int contentLen = content.Length;
        int i = 0;
        int iLineCount = 0;
        while (i < contentLen) {
            word = string.Empty + content[i];

            // The group grows while the next character is a separator from s_asianSep, or one of (
            // ) :, or a letter or digit below 255 following such a letter, digit or one of ( ) :.
            // So "ab，c" yields "ab，" then "c", which keeps punctuation off the start of a line.
            for (; (i < contentLen - 1)
                && (System.Array.IndexOf<char>(s_asianSep, content[i + 1]) >= 0
                || content[i] < 255 && ((char.IsLetterOrDigit(content[i]) || System.Array.IndexOf<char>(s_latinNoBraker, content[i]) >= 0)
                                        && (content[i + 1] < 255 && char.IsLetterOrDigit(content[i + 1])))
                || System.Array.IndexOf<char>(s_latinNoBraker, content[i + 1]) >= 0
                    ); i++)
            {
                word += content[i + 1];
            }

            tm.text += word;
            // iLineCount puts the first group on the first line even when that group alone is
            // wider than width.
            if (tm.renderer.bounds.size.x < width || iLineCount == 0) {
                iLineCount = 1;
                line += word;
            } else {
                line += "\n" + textOnEnter + word;
                tm.text = line;
            }

            i += 1;
        }

        tm.text = line;
    }

    public static TextMesh CreateTextMesh(string text, string fontName, float fontSize = 10, bool format = false, float width = 0f, string textOnEnter = "")
    {
        Font asset = (Font)Resources.Load("gui/font/" + fontName);
        if (asset == null)
        {
            // A font missing from Resources gives null, and no object is created.
            return null;
        }

        GameObject obj = new GameObject("TextMeshObject");
        TextMesh tm = obj.AddComponent<TextMesh>();
        obj.transform.localPosition = new Vector3(0f, 35f, -30f);

        tm.text = text;
        tm.font = asset;
        tm.anchor = TextAnchor.MiddleCenter;
        tm.characterSize = fontSize;

        MeshRenderer mr = obj.GetComponent<MeshRenderer>();
        mr.castShadows = false;
        mr.receiveShadows = false;
        mr.sharedMaterial = tm.font.material;

        if (format)
        {
            AlignWords(tm, width, textOnEnter);
        }
        
        return tm;
    }
}
}

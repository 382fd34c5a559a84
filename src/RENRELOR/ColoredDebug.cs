/*
 * Writes colored messages to the Unity console. One overload tints a whole timestamped message
 * with a Color. The other tints each bracketed span of a message with the next color name it is
 * given.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    public static class ColoredDebug
    {
        public static void Log(object msg, UnityEngine.Object context, Color color)
        {
            // The template gets the local time in 12-hour hh:mm form as {0} and msg as {1}, with a
            // color tag built from color.ToHex().
            Debug.LogFormat(context, RichText.RichString("[{0}] {1}", "color:" + color.ToHex()), DateTime.Now.ToString("hh:mm"), msg);
        }

        public static void Log(object msg, UnityEngine.Object context, params string [] colors)
        {
            string text = msg.ToString();
            string [] sentences = text.Split('[');
            string result = sentences[0];
            // Each '[' needs one color. For example, "Hi [a] and [b]" with red and green gives "Hi
            // ", then a in red, then " and ", then b in green. With too few colors, the part and
            // color counts are logged and the whole text is used, tinted by the first color if
            // there is one.
            if (colors.Length < sentences.Length - 1)
            {
                Debug.Log("Parts: " + sentences.Length + "; Colors: " + colors.Length);
                result = text;
                if (colors.Length > 0)
                {
                    result = text.FormatString("color:" + colors[0]);
                }
            }
            else
            {
                for (int i = 1; i < sentences.Length; i++)
                {
                    string s = sentences[i];
                    string[] words = s.Split(']');
                    if (words.Length > 0)
                    {
                        result += words[0].FormatString("color:" + colors[i-1]);
                        if (words.Length > 1)
                        {
                            result += words[1];
                        }
                    }
                    else result += s;
                }
            }
            Debug.Log(result, context);
        }
    }
}

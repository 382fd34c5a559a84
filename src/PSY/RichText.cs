/*
 * Wraps text in Unity rich-text tags for the log. The style is "tag:value" or "tag", several joined
 * by ';': RichString("hi", "color:green;b") gives "<color=green><b>hi</b></color>".
 */
public static class RichText
{
    public static string RichString(string text, string style)
    {
        string[] tags = (style ?? string.Empty).Split(';');
        for (int i = tags.Length - 1; i >= 0; i--)
        {
            string tag = tags[i].Trim();
            if (tag.Length == 0)
            {
                continue;
            }
            int colon = tag.IndexOf(':');
            string name = colon < 0 ? tag : tag.Substring(0, colon);
            string open = colon < 0 ? name : name + "=" + tag.Substring(colon + 1);
            text = "<" + open + ">" + text + "</" + name + ">";
        }
        return text;
    }
}

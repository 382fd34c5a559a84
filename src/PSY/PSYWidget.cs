/*
 * A named part of a view that shows one value: a text, a picture, a colour, a fill amount, an alpha,
 * a position, size, turn or scale. Set picks what to show by the value's type: a string is a text
 * (localized; a text with no entry shows as it is), a Sprite a picture, a Color a colour, a float a fill, anything
 * else its text form. The values are kept here and copied to the Text and Image on the same object
 * when there are any, so a widget without art still reads back what was set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PSYWidget : MonoBehaviour
{
    private string shownText = string.Empty;
    private string localeKey;
    private Color shownColor = Color.white;
    private float shownFill = 1f;
    private float shownAlpha = 1f;

    public RectTransform Rect
    {
        get { return transform as RectTransform; }
    }

    public Transform Transform
    {
        get { return transform; }
    }

    /// <summary>The Text on this object, added (showing the widget's text) when there is none.</summary>
    public Text Text
    {
        get
        {
            Text component = GetComponent<Text>();
            if (component == null)
            {
                component = gameObject.AddComponent<Text>();
                component.text = shownText;
            }
            return component;
        }
    }

    /// <summary>The Image on this object, added when there is none.</summary>
    public Image Image
    {
        get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); }
    }

    public string text
    {
        get
        {
            Text component = GetComponent<Text>();
            return component != null ? component.text : shownText;
        }
    }

    public Color color
    {
        get
        {
            Graphic graphic = GetComponent<Graphic>();
            return graphic != null ? graphic.color : shownColor;
        }
    }

    public float fill
    {
        get { return shownFill; }
    }

    public float alpha
    {
        get
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            return group != null ? group.alpha : shownAlpha;
        }
    }

    public Vector3 position
    {
        get { return Rect.anchoredPosition3D; }
    }

    /// <summary>Shows the value; flag is handed to SetColor for a colour (animated) and otherwise unused here.</summary>
    public void Set(object value, bool flag = true)
    {
        if (value is string s)
        {
            localeKey = s;
            ShowText(PSYGUI.Localize(s));
        }
        else if (value is Sprite sprite)
        {
            Image.sprite = sprite;
        }
        else if (value == null)
        {
            localeKey = null;
            ShowText(string.Empty);
            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.sprite = null;
            }
        }
        else if (value is Color c)
        {
            SetColor(c, flag);
        }
        else if (value is float || value is double)
        {
            shownFill = System.Convert.ToSingle(value);
            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.fillAmount = shownFill;
            }
        }
        else
        {
            localeKey = null;
            ShowText(value.ToString());
        }
    }

    /// <summary>Shows the text again in the current language, if it was set as a key to localize.</summary>
    public void Localize()
    {
        if (localeKey != null)
        {
            ShowText(PSYGUI.Localize(localeKey));
        }
    }

    public void SetColor(Color value, bool animated = true)
    {
        shownColor = value;
        Graphic graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            graphic.color = value;
        }
    }

    public void SetAlpha(float value)
    {
        shownAlpha = value;
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = value;
        }
    }

    public void SetPos(Vector3 value, bool animated = true)
    {
        Rect.anchoredPosition3D = value;
    }

    public void SetXPos(float x, bool animated = true)
    {
        Vector3 p = position;
        SetPos(new Vector3(x, p.y, p.z), animated);
    }

    public void SetYPos(float y, bool animated = true)
    {
        Vector3 p = position;
        SetPos(new Vector3(p.x, y, p.z), animated);
    }

    public void SetRot(Vector3 value, bool animated = true)
    {
        transform.localEulerAngles = value;
    }

    public void SetScale(Vector2 value, bool animated = true)
    {
        transform.localScale = new Vector3(value.x, value.y, 1f);
    }

    public void SetSize(Vector2 value, bool animated = true)
    {
        Rect.sizeDelta = value;
    }

    private void ShowText(string value)
    {
        shownText = value ?? string.Empty;
        Text component = GetComponent<Text>();
        if (component != null)
        {
            component.text = shownText;
        }
    }
}

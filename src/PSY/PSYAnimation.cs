/*
 * One animation of a view: the set of steps a view plays for one PSYAnimationEvent (open, close,
 * select, a custom one...). Each step moves, turns, scales, sizes, colours, fades or fills a part
 * of the view towards a value. A set lasts its delays plus its time on the game clock (none when
 * it is not enabled); a view without a prefab gets, for each event it is asked about, a set with
 * one step and no time.
 */
using System.Collections.Generic;
using UnityEngine;

public class PSYAnimation
{
    public enum Type
    {
        Move,
        Rotate,
        Scale,
        Size,
        Color,
        Alpha,
        Fill
    }

    public class Item
    {
        public Type type;
        public Vector4 value;

        public Item(Type type)
        {
            this.type = type;
        }

        public static Vector4 ParseV4(Color color)
        {
            return new Vector4(color.r, color.g, color.b, color.a);
        }
    }

    public readonly PSYAnimationEvent e;
    public bool enabled = true;
    public bool isPlaying;
    public List<Item> items = new List<Item>();
    public float time;
    public float delay;
    public float globalDelay;
    public float ibdDelay;

    public PSYAnimation(PSYAnimationEvent e)
    {
        this.e = e;
        items.Add(new Item(Type.Alpha));
    }

    /// <summary>How long the set runs once started, in seconds of the game clock.</summary>
    public float Duration
    {
        get { return enabled ? delay + globalDelay + ibdDelay + time : 0f; }
    }

    public void SetValue(int index, Vector4 value)
    {
        if (index >= 0 && index < items.Count)
        {
            items[index].value = value;
        }
    }

    public void SetValue(Type type, Vector4 value)
    {
        foreach (Item item in items)
        {
            if (item.type == type)
            {
                item.value = value;
            }
        }
    }
}

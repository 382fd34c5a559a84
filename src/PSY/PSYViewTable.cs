/*
 * The part of a window's or item's prefab that the code reads but does not hold: the item kind and
 * index of the views below it, by object name. A prefab-less window or item made as a blank
 * placeholder takes them from Resources/UI/Views/<Windows|Items>/<name> when that file exists.
 * A named view that the placeholder lacks (a prefab child no field refers to) is added below it.
 * A view marked selectable is selected (or toggled) by a tap, as a prefab's toggle is.
 * A named part (a template object a GameObject field holds) gets the components its prefab carried.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PSYViewTable : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public string name;
        public PSYItem item;
        public int index;
        public bool selectable;
    }

    public List<Entry> views = new List<Entry>();

    /// <summary>A prefab object the code copies and reads components from (a GameObject field's template).</summary>
    [Serializable]
    public class Part
    {
        public string name;
        public List<string> components = new List<string>();
    }

    public List<Part> parts = new List<Part>();

    /// <summary>Gives each named view below root its item kind and index, adding the missing ones.</summary>
    public void Apply(Transform root)
    {
        PSYView[] all = root.GetComponentsInChildren<PSYView>(true);
        foreach (Entry entry in views)
        {
            PSYView view = Array.Find(all, v => v.transform != root && v.name == entry.name);
            if (view == null)
            {
                GameObject child = new GameObject(entry.name);
                child.transform.SetParent(root, false);
                view = child.AddComponent<PSYView>();
            }
            view.item = entry.item;
            view.index = entry.index;
            view.isSelectable |= entry.selectable;
        }
        Transform[] objects = root.GetComponentsInChildren<Transform>(true);
        foreach (Part part in parts)
        {
            Transform found = Array.Find(objects, t => t != root && t.name == part.name);
            foreach (string component in part.components)
            {
                Type type = typeof(Component).Assembly.GetType(component);
                if (found != null && type != null)
                {
                    typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(found.gameObject, null);
                }
            }
        }
    }
}

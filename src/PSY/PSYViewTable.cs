/*
 * The part of a window's or item's prefab that the code reads but does not hold: the item kind and
 * index of the views below it, by object name. A prefab-less window or item made as a blank
 * placeholder takes them from Resources/UI/Views/<Windows|Items>/<name> when that file exists.
 * A named view that the placeholder lacks (a prefab child no field refers to) is added below it.
 * An entry naming a parent sits under that object (a row of a list), made from its prefab when it names one.
 * A view marked selectable is selected (or toggled) by a tap, as a prefab's toggle is.
 * A named part (a template object a GameObject field holds) gets the components its prefab carried.
 * A field the prefab left empty (its view is made by the code when needed) is emptied again.
 * An array field the prefab filled holds the views it names.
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
        /// <summary>The object it sits under (the root when empty), and the prefab under UI/ a missing one is made from.</summary>
        public string parent;
        public string prefab;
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

    /// <summary>Fields of the controller that its prefab left empty (the code makes their view itself): the placeholder's blanks go.</summary>
    public List<string> unset = new List<string>();

    /// <summary>An array field of the controller that its prefab filled with views below it, by their object names.</summary>
    [Serializable]
    public class Fill
    {
        public string field;
        public List<string> views = new List<string>();
    }

    public List<Fill> arrays = new List<Fill>();

    /// <summary>Gives each named view below root its item kind and index, adding the missing ones.</summary>
    public void Apply(Transform root)
    {
        PSYController controller = root.GetComponent<PSYController>();
        foreach (string field in unset)
        {
            System.Reflection.FieldInfo info = controller.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            DestroyImmediate(((Component)info.GetValue(controller)).gameObject);
            info.SetValue(controller, null);
        }
        PSYView[] all = root.GetComponentsInChildren<PSYView>(true);
        foreach (Entry entry in views)
        {
            Transform under = string.IsNullOrEmpty(entry.parent) ? root : Array.Find(root.GetComponentsInChildren<Transform>(true), t => t.name == entry.parent);
            PSYView view = Array.Find(all, v => v.transform != root && v.name == entry.name && (under == root || v.transform.parent == under));
            if (view == null && !string.IsNullOrEmpty(entry.prefab))
            {
                view = PSYManager.Create(typeof(RENRELOR.ARController), "UI/" + entry.prefab, under).view;
                view.name = entry.name;
            }
            if (view == null)
            {
                GameObject child = new GameObject(entry.name);
                child.transform.SetParent(under, false);
                view = child.AddComponent<PSYView>();
            }
            view.item = entry.item;
            view.index = entry.index;
            view.isSelectable |= entry.selectable;
        }
        Transform[] objects = root.GetComponentsInChildren<Transform>(true);
        foreach (Fill array in arrays)
        {
            System.Reflection.FieldInfo info = controller.GetType().GetField(array.field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            Array value = Array.CreateInstance(info.FieldType.GetElementType(), array.views.Count);
            for (int i = 0; i < array.views.Count; i++)
            {
                value.SetValue(Array.Find(objects, t => t.name == array.views[i]).GetComponent<PSYController>(), i);
            }
            info.SetValue(controller, value);
        }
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

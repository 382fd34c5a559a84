/*
 * The part of a window's or item's prefab that the code reads but does not hold: the item kind and
 * index of the views below it, by object name. A prefab-less window or item made as a blank
 * placeholder takes them from Resources/UI/Views/<Windows|Items>/<name> when that file exists.
 * A named view that the placeholder lacks (a prefab child no field refers to) is added below it.
 * An entry naming a parent sits under that object (a row of a list), made from its prefab when it names one.
 * A view marked selectable is selected (or toggled) by a tap, as a prefab's toggle is; one marked radio keeps one of its children selected; one marked disabled starts disabled.
 * A named part (a template object a GameObject field holds) gets the components its prefab carried.
 * A field the prefab left empty (its view is made by the code when needed) is emptied again.
 * An array (or list) field the prefab filled holds the views it names (or a component of theirs: a transform, an image, made as a part), or the enum values it names.
 * It may hold numbers or records instead (a member of each set to a name), and a single controller field of any object the view named.
 * A view made from a prefab named after an item kind gets that item's class.
 * A view may start hidden and be shown or hidden at the end of the animations named (its prefab's fades).
 * A part the placeholder lacks is made under its parent, and the member of the parent's component that held it is set.
 * An input field's value-changed link calls the controller's method it names.
 * A link may name another event (an input field's end of edit, a slider's change) and the controller of
 * another object; a method with one parameter takes the event's value.
 * A value the prefab gave a component's property or field (a slider's range, a view shown by enabling) is set again.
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
        public bool radio;
        public bool disabled;
        /// <summary>The object it sits under (the root when empty), and the prefab under UI/ a missing one is made from.</summary>
        public string parent;
        public string prefab;
        /// <summary>A view its prefab kept hidden until an animation showed it, and the animations that show or hide it.</summary>
        public bool hidden;
        public List<PSYAnimationEvent> shownBy = new List<PSYAnimationEvent>();
        public List<PSYAnimationEvent> hiddenBy = new List<PSYAnimationEvent>();
    }

    public List<Entry> views = new List<Entry>();

    /// <summary>A prefab object the code copies and reads components from (a GameObject field's template).</summary>
    [Serializable]
    public class Part
    {
        public string name;
        public List<string> components = new List<string>();
        /// <summary>For a part the placeholder lacks: the object it is made under, and the member of a component there that held it (e.g. an input field's targetGraphic).</summary>
        public string parent;
        public string field;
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
        /// <summary>The object whose controller holds the field (the root when empty); a field that is no array holds the one view named.</summary>
        public string on;
        /// <summary>For a list of plain records (a button's text key and sprite): the record member each name goes into.</summary>
        public string member;
    }

    public List<Fill> arrays = new List<Fill>();

    /// <summary>An input field's value-changed link the prefab held: the controller method (no arguments) it calls.</summary>
    [Serializable]
    public class Link
    {
        public string input;
        public string method;
        public string @event;
        public string target;
    }

    public List<Link> links = new List<Link>();

    /// <summary>A value the prefab gave a property of a component on the named object.</summary>
    [Serializable]
    public class Value
    {
        public string name;
        public string component;
        public string property;
        public string value;
    }

    public List<Value> values = new List<Value>();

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
                PSYItem kind;
                view = PSYManager.Create(Enum.TryParse(entry.prefab.Substring(entry.prefab.LastIndexOf('/') + 1), out kind) ? PSYManager.ItemClass(kind) : typeof(RENRELOR.ARController), "UI/" + entry.prefab, under).view;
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
            view.shownBy.AddRange(entry.shownBy);
            view.hiddenBy.AddRange(entry.hiddenBy);
            if (entry.hidden)
            {
                view.gameObject.SetActive(false);
            }
            view.isRadioGroup |= entry.radio;
            view.isEnabledOnStart &= !entry.disabled;
        }
        Transform[] objects = root.GetComponentsInChildren<Transform>(true);
        foreach (Part part in parts)
        {
            Transform found = Array.Find(objects, t => t != root && t.name == part.name && (string.IsNullOrEmpty(part.parent) || t.parent.name == part.parent));
            if (found == null && !string.IsNullOrEmpty(part.parent))
            {
                found = new GameObject(part.name).transform;
                found.SetParent(Array.Find(objects, t => t.name == part.parent), false);
            }
            object added = null;
            foreach (string component in part.components)
            {
                Type type = typeof(Component).Assembly.GetType(component);
                if (found != null && type != null)
                {
                    added = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(found.gameObject, null);
                }
            }
            if (!string.IsNullOrEmpty(part.field))
            {
                Component holder = Array.Find(found.parent.GetComponents<Component>(), c => c.GetType().GetProperty(part.field) != null);
                holder.GetType().GetProperty(part.field).SetValue(holder, added);
            }
        }
        objects = root.GetComponentsInChildren<Transform>(true);
        foreach (Fill array in arrays)
        {
            PSYController holder = string.IsNullOrEmpty(array.on) ? controller : Array.Find(objects, t => t.name == array.on).GetComponent<PSYController>();
            System.Reflection.FieldInfo info = holder.GetType().GetField(array.field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (typeof(PSYController).IsAssignableFrom(info.FieldType))
            {
                info.SetValue(holder, Array.Find(objects, t => t.name == array.views[0]).GetComponent<PSYController>());
                continue;
            }
            Type element = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType.GetGenericArguments()[0];
            Array value = Array.CreateInstance(element, array.views.Count);
            for (int i = 0; i < array.views.Count; i++)
            {
                string name = array.views[i];
                object item;
                if (array.member != null)
                {
                    item = Activator.CreateInstance(element);
                    element.GetField(array.member).SetValue(item, name);
                }
                else if (element.IsEnum)
                {
                    item = Enum.Parse(element, name);
                }
                else if (element.IsPrimitive)
                {
                    item = Convert.ChangeType(name, element, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    Transform named = Array.Find(objects, t => t.name == name);
                    item = Array.Find(named.GetComponents<Component>(), c => element.IsInstanceOfType(c));
                }
                value.SetValue(item, i);
            }
            info.SetValue(holder, info.FieldType.IsArray ? value : Activator.CreateInstance(info.FieldType, value));
        }
        foreach (Value value in values)
        {
            Transform named = Array.Find(objects, t => t.name == value.name);
            Component component = Array.Find(named.GetComponents<Component>(), c => c.GetType().FullName == value.component);
            System.Reflection.PropertyInfo property = component.GetType().GetProperty(value.property);
            System.Reflection.FieldInfo field = property == null ? component.GetType().GetField(value.property, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) : null;
            Type type = property != null ? property.PropertyType : field.FieldType;
            object converted = type.IsEnum ? Enum.Parse(type, value.value) : Convert.ChangeType(value.value, type, System.Globalization.CultureInfo.InvariantCulture);
            if (property != null)
            {
                property.SetValue(component, converted);
            }
            else
            {
                field.SetValue(component, converted);
            }
        }
        foreach (Link link in links)
        {
            Transform source = Array.Find(objects, t => t.name == link.input);
            PSYController target = string.IsNullOrEmpty(link.target) ? controller : Array.Find(objects, t => t.name == link.target).GetComponent<PSYController>();
            System.Reflection.MethodInfo method = target.GetType().GetMethod(link.method);
            bool takesValue = method.GetParameters().Length == 1;
            UnityEngine.UI.InputField input = source.GetComponent<UnityEngine.UI.InputField>();
            if (input != null)
            {
                (link.@event == "onEndEdit" ? (UnityEngine.Events.UnityEvent<string>)input.onEndEdit : input.onValueChanged)
                    .AddListener(text => method.Invoke(target, takesValue ? new object[] { text } : null));
            }
            else
            {
                source.GetComponent<UnityEngine.UI.Slider>().onValueChanged.AddListener(number => method.Invoke(target, takesValue ? new object[] { number } : null));
            }
        }
    }
}

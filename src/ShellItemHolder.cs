/*
 * Holds a catalogue of ShellItem entries with lookups by id and by name. The constructor fills
 * dictById and names in content order, so names[i] is the name of content[i]. Both lookups fall
 * back to content[0] when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RENRELOR;

public class ShellItemHolder: ScriptableObject, IShellItemHolder
{
    public int maxId;

    public List<ShellItem> content;

    public List<int> freeIds = new List<int>();

    public List<string> names = new List<string>();

    public Dictionary<int, ShellItem> dictById = new Dictionary<int, ShellItem>();

    public ShellItemHolder(List<ShellItem> content)
    {
        this.content = content;

        for(int i = 0; i < content.Count; i++)
        {
            // Dictionary.Add throws ArgumentException if two entries share an id.
            dictById.Add(content[i].id, content[i]);

            names.Add(content[i].name);
        }
    }

    public ShellItem GetByName(string name)
    {
        int id = names.IndexOf(name);

        // IndexOf gives -1 for an unknown name, which maps to 0. Example: names [a, b] give
        // content[1] for "b" and content[0] for "x".
        return content[id <= 0 ? 0 : id];
    }

    public ShellItem GetById(int id)
    {
        ShellItem item;

        // Unity does not serialize Dictionary, so after the asset loads dictById is empty and is
        // rebuilt here from content. A duplicate id keeps the last entry.
        if(dictById == null || dictById.Count == 0)
        {
            dictById = new Dictionary<int, ShellItem>();

            foreach(ShellItem entry in content)
            {
                dictById[entry.id] = entry;
            }
        }

        if(dictById == null || dictById.TryGetValue(id, out item) == false)
        {
            item = content[0];
        }

        return item;
    }

    public List<string> GetNames()
    {
        // Returns the stored list itself, so changes made by a caller affect this holder.
        return names;
    }
}

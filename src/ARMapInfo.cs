/*
 * Builds a map entry from a server dictionary; the mapId, mapLevel and isEnabled keys are
 * required, and isEnabled must hold a boxed bool.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using RENRELOR;

public class ARMapInfo
{
    public MapId id = MapId.scn_main;
    public int level;
    public bool enabled = true;
    
    public ARMapInfo(Dictionary<string, object> dict)
    {
        id = (MapId)Convert.ToInt32(dict["mapId"]);
        level = Convert.ToInt32(dict["mapLevel"]);
        enabled = (bool)dict["isEnabled"];
        
    }
}

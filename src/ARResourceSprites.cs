/*
 * Holds an inspector-assigned list of sprites for other components to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARResourceSprites : MonoBehaviour
{
    public List<Sprite> ResourcesSprites = new List<Sprite>();
}

/*
 * Serializable data holders for placing scattered instances. Replica stores one instance's
 * transform, colour, visibility, clone and prototype index; RandomParams stores offset, rotation
 * and scale ranges; Prototype pairs a prefab with a selection weight and such ranges.
 */
using UnityEngine;
using ScatterSystem;

using System;

[Serializable]
public class Replica
{
  public Vector2 uv;
  public Vector3 position;
  public Vector3 posOffset;
  /// <summary>
  /// Final position is the base position plus its offset.
  /// </summary>
  public Vector3 positionPost { get { return position + posOffset; } }

  public Quaternion rotation;
  public Vector3 rotOffset;
  public Quaternion rotationPost;


  public Vector3 normal;
  public Vector3 scale;

  public Color color;
  public bool visibility;

  public GameObject clone;

  public int numPrototype;
  public Bounds bound;

  public Replica()
  {
    uv = Vector3.zero;
    position = Vector3.zero; posOffset = Vector3.zero;
    rotation = Quaternion.identity;
    rotationPost = Quaternion.identity;
    rotOffset = Vector3.zero;
    normal = Vector3.up;




    scale = Vector3.one;
    color = Color.gray;
    visibility = false;
    // -1 lies outside any list index, marking no prototype assigned.
    numPrototype = -1;

    bound = new Bounds();
    clone = null;
  }
}





namespace ScatterSystem {
  [Serializable]
  public class RandomParams
  {
    public Vector3 offset;

    public Vector3 minPos;
    public Vector3 maxPos;

    public Vector3 rotation;
    public Vector3 minRotation;
    public Vector3 maxRotation;

    public bool uniformScale;
    public Vector3 scale;
    public Vector3 minScale;
    public Vector3 maxScale;


    public RandomParams()
    {
      offset = minPos = maxPos = Vector3.zero;

      rotation = Vector3.zero;
      // Default rotation range spins freely around the Y axis only.
      minRotation = new Vector3(0, -180, 0);
      maxRotation = new Vector3(0, 180, 0);

      uniformScale = false;
      scale = Vector3.one;
      minScale = maxScale = Vector3.one;
    }
  }



  [Serializable]
  public class Prototype
  {
    public GameObject prefab;
    public int weight;
    public RandomParams rndParams;

    /// <summary>
    /// Both constructors give the same default weight of 100.
    /// </summary>
    public Prototype() { weight = 100; }
    public Prototype(GameObject obj) { prefab = obj; weight = 100; }
  }
}

/*
 * A critical zone of a vehicle: one of its colliders and the factor by which a hit on that collider
 * multiplies the damage (CritZoneController.GetCoefficient).
 */
using System;
using UnityEngine;

[Serializable]
public class CritZone
{
    [SerializeField]
    private Collider collider;
    [SerializeField]
    private float koefficient = 1f;

    public Collider Collider
    {
        get { return collider; }
    }

    public float Koefficient
    {
        get { return koefficient; }
    }
}

/*
 * Stores the wrecked-model, explosion and scorch-mark prefabs for a breakable object.
 */
using UnityEngine;

public class Breakable : MonoBehaviour
{
    public GameObject DestroyedPrefab, ExplosionPrefab, BlastMarkPrefab;
}

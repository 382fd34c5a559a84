/*
 * The track marks of the battle map, one component in the battle scene that the battle controller
 * finds and hands out (IBattleController.Skidmarks). Drawing is not done here.
 */
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
}

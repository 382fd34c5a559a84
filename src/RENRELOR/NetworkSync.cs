/*
 * An empty component that only marks a GameObject as implementing ISync.
 */
using UnityEngine;

namespace RENRELOR
{
    public class NetworkSync : MonoBehaviour,ISync
    {

    }
}

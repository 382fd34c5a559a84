/*
 * Destroys its own GameObject a set number of seconds after Start.
 */
using UnityEngine;

namespace RENRELOR
{
    public class DestroyByTimer : MonoBehaviour
    {
        [SerializeField]
        private float timer = 4f;

        private void Start()
        {
            Destroy(gameObject, timer);
        }
    }
}

/*
 * Holds a resource ID that starts at -1. It is protected so that subclasses can format it
 * directly.
 */
using UnityEngine;

namespace RENRELOR
{
    public abstract class ResourceSelector
    {
        #region Fields

        [SerializeField]
        protected int id = -1;

        #endregion

        #region Properties

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        #endregion
    }
}

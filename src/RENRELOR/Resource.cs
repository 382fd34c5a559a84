/*
 * Base for loadable assets: an integer ID plus one resource string. Name and Path both read and
 * write that same string, so setting either one changes the other unless a subclass overrides
 * them.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public abstract class Resource : IResource
    {
        #region Fields

        [SerializeField]
        private int id;
        [SerializeField]
        private string resource = string.Empty;

        #endregion

        #region Properties

        public virtual string Name
        {
            get { return resource; }
            set { resource = value; }
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        
        public virtual string Path
        {
            get { return resource; }
            set { resource = value; }
        }

        #endregion
    }
}

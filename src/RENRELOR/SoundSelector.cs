/*
 * Selects a sound by ID only. ToString prints just the ID, so a selector with ID 7 shows "7".
 */
using System;

namespace RENRELOR
{
    [Serializable]
    public class SoundSelector : ResourceSelector
    {
        #region Constructors

        public SoundSelector(int id)
        {
            ID = id;
        }

        public SoundSelector()
        {
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return id.ToString();
        }

        #endregion
    }
}

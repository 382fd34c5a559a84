/*
 * Pairs one FXQuality with the locations that have their own effect folders at that quality.
 * FXEffect reads Quality and LocationMapper to decide which folder segments exist. The name is a
 * label that defaults to "Quality Name".
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class FXQualityMapper
    {
        #region Fields

        [SerializeField]
        private string name = "Quality Name";
        [SerializeField]
        private FXQuality quality;
        [SerializeField]
        private FXLocationMapper[] locationMapper;

        #endregion

        #region Constructors

        public FXQualityMapper()
        {
        }

        public FXQualityMapper(string name, FXQuality quality, FXLocationMapper[] locationMapper)
        {
            this.name = name;
            this.quality = quality;
            this.locationMapper = locationMapper;
        }

        #endregion

        #region Properties

        public FXQuality Quality
        {
            get { return quality; }
        }

        public FXLocationMapper[] LocationMapper
        {
            get { return locationMapper; }
        }

        #endregion
    }
}

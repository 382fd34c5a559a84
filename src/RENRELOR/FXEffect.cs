/*
 * Describes a particle effect resource whose Path is rewritten at play time into a folder path
 * chosen by the current graphics quality and effects location. The quality mapper array supplies
 * which qualities and locations have their own folders. QualityList and LocationDictionary are
 * built from it on first use and then cached. Outside play mode, Path is just the stored resource
 * string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class FXEffect : Resource
    {
        #region Fields

        [SerializeField]
        private bool setParent;
        [SerializeField]
        private FXQualityMapper[] qualityMapper;
        [SerializeField]
        private bool rotateEffect = true;
        /// <summary>
        /// Maps each location to itself and is used only as a set for lookups.
        /// </summary>
        private Dictionary<FXLocation, FXLocation> locationDictionary;
        private List<FXQuality> qualityList;

        #endregion

        #region Constructors

        public FXEffect()
        {
        }

        public FXEffect(int id, string path, FXQualityMapper[] qualityMapper)
        {
            ID = id;
            Path = path;
            this.qualityMapper = qualityMapper;
        }

        #endregion

        #region Properties

        public bool SetParent
        {
            get
            {
                return setParent;
            }
        }

        public override string Path
        {
            get
            {
                if (!Application.isPlaying)
                {
                    return base.Path;
                }

                // The location segment stays empty for FXLocation.Default or for a location absent
                // from every mapper.
                string location = string.Empty;
                FXLocation currentLocation = StaticContainer.Effects.Location;
                if (currentLocation != FXLocation.Default)
                {
                    string val1;
                    if (LocationDictionary.ContainsKey(currentLocation))
                    {
                        var loc = StaticContainer.Effects.Location;
                        val1 = loc + "/";
                    }
                    else
                    {
                        val1 = String.Empty;
                    }
                    location = val1;
                }

                // Unity quality levels count from zero, so one is added before casting to
                // FXQuality. The resulting name is used only if some mapper lists it; otherwise
                // "Common" is used.
                int qualityLevel = QualitySettings.GetQualityLevel() + 1;
                FXQuality currentQuality = (FXQuality)qualityLevel;
                var val = QualityList.Contains(currentQuality) ? currentQuality.ToString() : "Common";

                // The stored path appears twice, as the leading folder and as the final name. With
                // path "Fire", an unlisted quality and a listed location L, the result is
                // "Fire/Common/L/Fire".
                return base.Path + "/" + val + "/" + location + base.Path;
            }
        }

        private List<FXQuality> QualityList
        {
            get
            {
                if (qualityList == null)
                {
                    qualityList = new List<FXQuality>();
                    for (int i = 0; i < qualityMapper.Length; i++)
                    {
                        qualityList.Add(qualityMapper[i].Quality);
                    }
                }
                return qualityList;
            }
        }

        private Dictionary<FXLocation, FXLocation> LocationDictionary
        {
            get
            {
                if (locationDictionary == null)
                {
                    locationDictionary = new Dictionary<FXLocation, FXLocation>();
                    for (int i = 0; i < qualityMapper.Length; i++)
                    {
                        for (int j = 0; j < qualityMapper[i].LocationMapper.Length; j++)
                        {
                            FXLocation location = qualityMapper[i].LocationMapper[j].Location;
                            // The same location may appear under several qualities but is added
                            // only once.
                            if (!locationDictionary.ContainsKey(location))
                            {
                                locationDictionary.Add(location, location);
                            }
                        }
                    }
                }
                return locationDictionary;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both lookups are cached on first access, so a new array changes them only if it is set
        /// before Path is first read in play mode.
        /// </summary>
        public void SetQialityMapper(FXQualityMapper[] qualityMapper)
        {
            this.qualityMapper = qualityMapper;
        }

        #endregion

        public bool Rotate => rotateEffect;
    }
}

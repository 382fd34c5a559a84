/*
 * Serializable achievement data: each entry keeps a name, ids and a completion percent, and
 * entries are grouped into one list per external platform. A component holds these groups so they
 * are filled in through the Unity inspector. Only the percent has a public accessor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLobby;
using Tanks.Lobby.ClientControls;

namespace RENRELOR
{
    [Serializable]
    public class Achievement
    {
        [SerializeField]
        private string name = String.Empty;

        [SerializeField]
        private string localID = String.Empty;

        [SerializeField]
        private string platformID = String.Empty;

        [SerializeField]
        private int percentComplete;    // Процент выполнения.

        public int PercentComplete
        {
            get { return percentComplete; }
            set { percentComplete = value; }
        }
    }



    [Serializable]
    public class AchievementDict
    {
        [SerializeField]
        private TypeExternalPlatform typeExternalPlatform;
        /// <summary>
        /// These are the achievements for the single platform named by typeExternalPlatform.
        /// </summary>
        [SerializeField]
        private List<Achievement> achievements = new List<Achievement>();
    }


    public class Achievements : MonoBehaviour
    {


        [SerializeField]
        List<AchievementDict> platformAchievements = new List<AchievementDict>();

    }
}

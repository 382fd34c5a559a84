/*
 * Tracks one vehicle's crew level and turns it into stat bonuses on that vehicle's settings. Init
 * binds the vehicle, restores the saved level and training state, and caches the current and next
 * CrewLevelInfo. LevelUp advances the level, swaps the previous level's bonuses for the new
 * level's through ApplyParameters, and saves the vehicle. Level entries hold running totals, so
 * GetDelta subtracts the current level from the next to preview one step, and
 * RemovePrevLevelChanges strips the old totals before the new ones are added. Listeners register
 * through AddSubscriber and receive whatever is sent with Event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class Crew: ICrew, ISender
    {
        [SerializeField] 
        private Clamper level = new Clamper(0, 0, 100);
        [NonSerialized]
        [SerializeField]
        private IUnitHangar myVehicle;
        [SerializeField] 
        private float boostStep = 0.1f;
        [SerializeField] 
        private List<CrewLevelInfo> levelsInfos = new List<CrewLevelInfo>();
        [SerializeField]
        private CrewBonusLevel[] bonusLevels = new CrewBonusLevel[0];
        /// <summary>
        /// Cached by Init and LevelUp; while it is null, CurLvlInfo and PrevLvlInfo return null
        /// even if level is valid.
        /// </summary>
        private CrewLevelInfo currentLevelInfo;
        private CrewLevelInfo nextLevelInfo;
        private bool isTraining;
        /// <summary>
        /// Seconds since the epoch used by Utilities.TotalSeconds, so TrainingTime can measure
        /// elapsed time across app restarts.
        /// </summary>
        private int trainingStartTime;
        private Clamper trainingTimer = Clamper.Zero;
        private List<ISubscriber> subscribers;

        public IUnitHangar MyVehicle
        {
            get { return myVehicle; }
        }

        /// <summary>
        /// Keys are fractions of the level list, needLevel / levelsInfos.Count; for example,
        /// needLevel 10 with 50 entries gives 0.2. Two bonus entries that give the same key make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<float, Setting> BonusLevels
        {
            get
            {
                Dictionary<float, Setting> dictionary = new Dictionary<float, Setting>();
                for (int i = 0; i < bonusLevels.Length; i++)
                {
                    float key = (float) bonusLevels[i].needLevel / levelsInfos.Count;
                    dictionary.Add(key, bonusLevels[i].newParameter);
                }
                return dictionary;
            }
        }
        public Clamper TrainingTime
        {
            get
            {
                // Remaining time is trainingTimer.Max minus the elapsed seconds; for example, Max
                // 3600 and a start 600 seconds ago give 3000. When not training, the full Max is
                // reported.
                float passedSeconds = 0;
                if (isTraining)
                {
                    passedSeconds = Utilities.TotalSeconds(DateTime.UtcNow) - trainingStartTime;
                }
                return new Clamper(0f, trainingTimer.Max - passedSeconds, trainingTimer.Max);
            }
        }
        public int CurrentLevel
        {
            get { return (int) level.Current; }
            set { level.Current = value; }
        }
        public int MaxLevel
        {
            get { return (int)level.Max; }
        }

        /// <summary>
        /// Entry for the level just below the current one. LevelUp increments the level before
        /// ApplyParameters runs, so at that point this is the level being left.
        /// </summary>
        private CrewLevelInfo PrevLvlInfo
        {
            get
            {
                if (currentLevelInfo == null || (int) level.Current - 1 < 0)
                {
                    return null;
                }
                return levelsInfos[(int) level.Current - 1];
            }
        }

        private CrewLevelInfo CurLvlInfo
        {
            get
            {
                if (currentLevelInfo == null || (int) level.Current < 0)
                {
                    return null;
                }
                return levelsInfos[(int) level.Current];
            }
        }

        public float BoostStep { get { return boostStep; }}
        public CurrencyValue Price { get { return nextLevelInfo.price; } }
        public bool MaxUpgrade { get { return level.Peaked; } }
        public CurrencyValue BoostPrice { get { return nextLevelInfo.boostPrice; } }
        public CurrencyValue ExpaToLevelUp { get { return nextLevelInfo.levelsExpa; } }
        private int BoostLevelsCount
        {
            get
            {
                if (boostStep * level.Current > level.Max)
                {
                    return (int)(level.Max - level.Current);
                }
                return Mathf.RoundToInt(boostStep * level.Max);
            }
        }
        public CurrencyValue CurrentPrice
        {
            get
            {
                if (isTraining)
                {
                    return BoostPrice;
                }
                return Price;
            }
        }
        public float Progress { get { return 0; } }
        public bool IsUpgrading { get { return isTraining; } }
        /// <summary>
        /// Builds a preview of what the next level adds, per stat: the current in-game value, the
        /// vehicle's maximum for it, and the increase from GetDelta scaled by CrewSkillsMultiplier.
        /// </summary>
        public List<IUIParameter> UIParameters
        {
            get
            {
                if (MyVehicle == null)
                {
                    Debug.LogError( "Crew: myVehicle == null");
                    return new List<IUIParameter>();
                }
                if (MaxUpgrade)
                {
                    return MyVehicle.UIParameters();
                }
                List<IUIParameter> list = new List<IUIParameter>();
                Setting name;
                float crewMultiplier = 1;
                // The multiplier is used only when the setting exists and is non-zero; otherwise
                // the factor stays 1.
                if (MyVehicle.Settings.Contains(Setting.CrewSkillsMultiplier)) if(!MyVehicle.Settings[Setting.CrewSkillsMultiplier].IsZero)
                {
                    crewMultiplier = MyVehicle.Settings[Setting.CrewSkillsMultiplier].Max;
                }
                CrewLevelInfo crewLevelInfo = levelsInfos[(int) level.Current + 1];
                for (int i = 0; i < crewLevelInfo.DependentParameters.Count; i++)
                {
                    name = crewLevelInfo.DependentParameters.GetName(i);
                    // Stats that the vehicle does not have yet are created at zero in both
                    // Settings and BaseSettings, so the lookups below find an entry.
                    if (!MyVehicle.Settings.Contains(name))
                    {
                        MyVehicle.Settings.Add(name, new Clamper(0));
                        MyVehicle.BaseSettings.Add(name, new Clamper(0));
                    }
                    Clamper inGame = MyVehicle.Settings[name, false];
                    Clamper hangarMax = MyVehicle.BaseSettings[name].Clone();
                    hangarMax = hangarMax.Max > 0 ? new Clamper(MyVehicle.GetMaxParameter(name)) : new Clamper(1);
                    Clamper clamper = new Clamper(0, inGame.Max, MyVehicle.GetMaxParameter(name));
                    float delta = GetDelta(name, hangarMax, true).Current * crewMultiplier;
                    // Relative gain; for example, inGame.Max 200 and delta 20 give (220 / 200) - 1
                    // = 0.1.
                    float difDelta = inGame.Max != 0 ? (inGame.Max + delta) / inGame.Max - 1 : 0;
                    list.Add(new UIParameter(clamper, delta, difDelta, 0, name));
                }
                return list;
            }
        }

        /// <summary>
        /// Restores the level saved under "Crew_" plus the vehicle ID. The level infos, training
        /// timer and resumed routine are set up only when levelsInfos has an entry for that level.
        /// </summary>
        public void Init(IUnitHangar veh, bool reset = false)
        {
            myVehicle = veh;
            level.Current = PlayerPrefs.GetInt("Crew_" + MyVehicle.ID, 0);
            if (levelsInfos.Count >= 1 && levelsInfos.Count > (int) level.Current)
            {
                if (reset)
                {
                    level.Reset();
                }
                currentLevelInfo = levelsInfos[(int) level.Current];
                if (levelsInfos.Count > (int) level.Current + 1)
                {
                    nextLevelInfo = levelsInfos[(int) level.Current + 1];
                }
                LoadTimer();
                if (nextLevelInfo != null)
                {
                    // The countdown length comes from the next level, the one that training would
                    // unlock.
                    trainingTimer = new Clamper(nextLevelInfo.trainingTime);
                }
                // Training flagged as running in PlayerPrefs resumes here. The routine keeps
                // measuring against the saved UTC start, so time spent while the app was closed
                // still counts.
                if (isTraining)
                {
                    StaticContainer.RoutineManager.StartStaticRoutine(this, TrainingTimerRoutine());
                }
            }
        }

        public void StartTraining()
        {
        }

        /// <summary>
        /// Charges CurrentPrice, which is the boost price while training and the level price
        /// otherwise, then ends training.
        /// </summary>
        public void Boost()
        {
            StaticContainer.Profile.ChangeBalance(CurrentPrice);
            EndTraining();
        }

        public void EndTraining()
        {
        }

        /// <summary>
        /// Does nothing at the top level or while training. A manual call hands off to
        /// StartTraining; only auto applies the level at once.
        /// </summary>
        public void LevelUp(bool auto = false)
        {
            if (MaxUpgrade || isTraining)
            {
                return;
            }
            if (!auto)
            {
                StartTraining();
                return;
            }
            // The level must change before ApplyParameters so that PrevLvlInfo points at the level
            // being left; for example, going from 2 to 3 removes the level 2 totals and adds the
            // level 3 totals.
            level += 1;
            currentLevelInfo = levelsInfos[(int) level.Current];
            if (levelsInfos.Count > (int) level.Current + 1)
            {
                trainingTimer = new Clamper(levelsInfos[(int) level.Current + 1].trainingTime);
            }
            ApplyParameters(MyVehicle, true);
            MyVehicle.Save(SaveKey.Crew);
            // At the last entry, nextLevelInfo keeps its earlier value, so Price and similar
            // getters still read it.
            if (levelsInfos.Count > (int) level.Current + 1)
            {
                nextLevelInfo = levelsInfos[(int) level.Current + 1];
            }
        }

        /// <summary>
        /// Adds the current level's totals to the vehicle's settings. With levelUp set, the
        /// previous level's totals are subtracted first so that bonuses never stack across levels.
        /// </summary>
        public void ApplyParameters(IUnitHangar veh, bool levelUp = false)
        {
            if (MyVehicle == null)
            {
                myVehicle = veh;
            }
            if (levelUp)
            {
                RemovePrevLevelChanges();
            }
            Settings newParams = GetTotalDelta();
            {
                int i = 0;
                Setting parameter;
                while (i < newParams.Count)
                {
                    parameter = newParams.GetName(i);
                    // A stat that is missing or zero gets the crew value added as a new entry; the
                    // multiplier path applies only to stats that already hold a value.
                    if (!MyVehicle.Settings.Contains(parameter) || MyVehicle.Settings[parameter].IsZero)
                    {
                        MyVehicle.Settings.Add(parameter, newParams[parameter]);
                    }
                    else
                    {
                        MyVehicle.Settings[parameter].Set(MyVehicle.Settings[parameter] + ApplyCrewMultiplier(newParams[parameter]));
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Collects, for every stat the current level lists, that level's full value; GetDelta with
        /// nextLevel false subtracts nothing.
        /// </summary>
        private Settings GetTotalDelta()
        {
            Settings settings = new Settings();
            Setting name;
            CrewLevelInfo crewLevelInfo = levelsInfos[(int) level.Current];
            for (int i = 0; i < crewLevelInfo.DependentParameters.Count; i++)
            {
                name = crewLevelInfo.DependentParameters.GetName(i);
                if (MyVehicle == null)
                {
                    Debug.LogError("Crew! myVehicle == null");
                    return new Settings();
                }
                settings.Add(name, GetDelta(name, MyVehicle.BaseSettings[name], false));
            }
            return settings;
        }

        /// <summary>
        /// Finds paramName in the current level, or in the next level when nextLevel is set, and
        /// returns a clone so the level data itself is never changed. For the next level it
        /// subtracts the current level's value to get one step; for example, armor 5 now and 8 next
        /// gives 3. It returns Clamper.Zero when the level does not list the stat.
        /// </summary>
        private Clamper GetDelta(Setting paramName, Clamper origValue, bool nextLevel = false)
        {
            CrewLevelInfo crewLevelInfo = levelsInfos[(int) level.Current + (!nextLevel ? 0 : 1)];
            {
                int i = 0;
                Clamper clamper;
                while (i < crewLevelInfo.DependentParameters.Count)
                {
                    if (crewLevelInfo.DependentParameters.GetName(i) == paramName)
                    {
                        clamper = crewLevelInfo.DependentParameters[i].Clone();
                        if (nextLevel && CurLvlInfo != null && CurLvlInfo.DependentParameters.Contains(paramName))
                        {
                            clamper -= CurLvlInfo.DependentParameters[paramName];
                        }
                        return clamper;
                    }
                    i++;
                }
            }
            return Clamper.Zero;
        }

        private Clamper ApplyCrewMultiplier(Clamper value)
        {
            if (!MyVehicle.Settings.Contains(Setting.CrewSkillsMultiplier) || MyVehicle.Settings[Setting.CrewSkillsMultiplier].IsZero)
            {
                return value;
            }
            Clamper scaled = value.Clone();
            scaled.Multiply(MyVehicle.Settings[Setting.CrewSkillsMultiplier]);
            return scaled;
        }

        /// <summary>
        /// Subtracts the previous level's value, scaled by CrewSkillsMultiplier when present, from
        /// every vehicle setting whose name matches one
        /// of that level's stats. It does nothing at level 0 or before Init.
        /// </summary>
        private void RemovePrevLevelChanges()
        {
            if (PrevLvlInfo == null)
            {
                return;
            }
            {
                for (int i = 0; i < MyVehicle.Settings.Count; i++)
                {
                    for (int j = 0; j < PrevLvlInfo.DependentParameters.Count; j++)
                    {
                        Setting parameter = PrevLvlInfo.DependentParameters.GetName(j);
                        if (parameter == MyVehicle.Settings.GetName(i))
                        {
                            Clamper param = MyVehicle.Settings[i];
                            param.Set(param - ApplyCrewMultiplier(PrevLvlInfo.DependentParameters[j]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the remaining time once per second and calls EndTraining once TrainingTime
        /// reports its minimum.
        /// </summary>
        private IEnumerator TrainingTimerRoutine()
        {
            WaitForSeconds waiter = new WaitForSeconds(1);
            while (!TrainingTime.Minimum)
            {
                yield return waiter;
            }
            EndTraining();
        }

        public void StopTrainingRoutine()
        {
            StaticContainer.RoutineManager.StopStaticRoutine(this, TrainingTimerRoutine());
        }

        /// <summary>
        /// Writes the keys that LoadTimer reads: the start time and a status of 1 meaning training.
        /// </summary>
        private void SaveTrainingStartTime()
        {
            PlayerPrefs.SetInt("TrainingStartTime_" + MyVehicle.ID, trainingStartTime);
            PlayerPrefs.SetInt("TrainingStatus_" + MyVehicle.ID, 1);
        }

        private void LoadTimer()
        {
            // The start time is read only when the status flag is 1; otherwise trainingStartTime
            // keeps its current value.
            isTraining = PlayerPrefs.GetInt("TrainingStatus_" + MyVehicle.ID, 0) == 1;
            if (isTraining)
            {
                trainingStartTime = PlayerPrefs.GetInt("TrainingStartTime_" + MyVehicle.ID, 0);
            }
        }

        public string Description
        {
            get { return "[Crew] " + MyVehicle.Name; }
            set { }
        }
        /// <summary>
        /// Created on first access, so AddSubscriber, RemoveSubscriber and Event never see a null
        /// list.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        /// <summary>
        /// Adding a subscriber that is already registered is ignored, so each subscriber receives a
        /// message once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
            PSYDebug.Log(PSYDebug.Source.Temp, "[Crew] " + MyVehicle.Name + " new subscriber {0}", (object) subscriber.Description);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Passes the message and parameters to each subscriber in the order they were added.
        /// </summary>
        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }
    }
}

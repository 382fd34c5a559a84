/*
 * Models one upgradeable part of a unit: a list of ModuleLevel entries, the current level index,
 * and a timed upgrade process. The expected order is to call Init with the owner unit's ID, which
 * caches the current level, and then Apply to add that level's parameters into the unit's
 * Settings. SetRemainTime or SetProgress starts a static coroutine that counts down every half
 * second. When the countdown ends, EndUpgrade levels up, swaps the previous level's contribution
 * for the new one, and notifies the unit through OnModuleUpgrade. UI values compare the current
 * level with the next one, scaled by the consumables installed in slots 0 and 1 of the owner unit.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using RENRELOR.UI;

namespace RENRELOR {
    [System.Serializable]
    public class VehicleModule : IUIModule {

        /// <summary>
        /// The level starts at 0 in a 0..10 Clamper. The type is assigned twice, and the final
        /// value and the name both come from _type.
        /// </summary>
        public VehicleModule(ModuleType _type) {
            name = "new_module";
            type = ModuleType.Armor;
            currentLevelValue = new Clamper(0f, 0f, 10f);
            trainingStartTime = int.MaxValue;
            upgradeTimer = Clamper.Zero;
            type = _type;
            name = _type.ToString();
        }

        /// <summary>
        /// Leaves the field initializers in place, for deserialization.
        /// </summary>
        public VehicleModule() { }

        //стандартное
        public string name = "new_module";
        [SerializeField]
        ModuleType type = ModuleType.Armor;

        //уровни
        [Header("Уровни")]
        [SerializeField]
        List<ModuleLevel> levels;
        /// <summary>
        /// Numeric index into Levels; currentLevel holds the ModuleLevel at that index and is
        /// refreshed only by Init and LevelUp.
        /// </summary>
        Clamper currentLevelValue = new Clamper(0f, 0f, 10f);
        ModuleLevel currentLevel;

        //процесс
        bool inProgress;
        int trainingStartTime = int.MaxValue;
        Clamper upgradeTimer = Clamper.Zero;
        /// <summary>
        /// Seconds left on the upgrade; this value seeds upgradeTimer when the countdown routine
        /// starts.
        /// </summary>
        double remainTime;
        Coroutine timerRoutine;
        /// <summary>
        /// The unit ID used to fetch the owning unit from StaticContainer.MainData.
        /// </summary>
        int ownerUnitID;


        #region Public
        public bool InProgress { get { return inProgress; } }
        public int LevelsAmount { get { return Levels.Count; } }
        /// <summary>
        /// With no cached level, it creates and stores an empty zero-cost level. Once this getter
        /// has run, currentLevel is no longer null, which also changes the null checks in PrevLvl
        /// and Apply.
        /// </summary>
        ModuleLevel CurLvl {
            get {
                if (currentLevel == null) {
                    currentLevel = new ModuleLevel(new CurrencyValue(), new CurrencyValue(), new Clamper(0f), new Settings());
                }
                return currentLevel;
            }
        }
        /// <summary>
        /// The level one index below the current one; for example, index 2 gives levels[1]. Returns
        /// null at index 0 or when no level is cached.
        /// </summary>
        ModuleLevel PrevLvl {
            get {
                if (currentLevel == null || ((int)CurrentLevel.Current - 1) < 0) {
                    return null;
                }
                return levels[(int)CurrentLevel.Current - 1];
            }
        }
        /// <summary>
        /// Returns the level after the current one. It wraps to Levels[0] at the last level or at a
        /// negative index; for example, with 3 levels, index 1 gives Levels[2] and index 2 gives
        /// Levels[0]. An empty list logs an error and returns null.
        /// </summary>
        public ModuleLevel NextLevel {
            get {
                if (Levels.Count == 0) {
                    Debug.LogError(name + " levels count is 0!");
                    return null;
                }
                if ((int)currentLevelValue.Current < 0) {
                    return Levels[0];
                }
                //если существует уровень после текущего
                if (Levels.Count > (int)currentLevelValue.Current + 1) {
                    return Levels[(int)currentLevelValue.Current + 1];
                } else {
                    return Levels[0];
                }
            }
        }
        #endregion

        #region IUIModule

        public string Name
        {
            get
            {
                return name;
            }
        }
        public Sprite Sprite
        {
            get
            {
                // Returns a new, empty Sprite on every read.
                return new Sprite();
            }
        }

        public Status Status
        {
            get
            {
                // A module at its top level shows as Installed, even while a countdown is running.
                if (IsMaxUpgrade)
                {
                    return Status.Installed;
                }
                return InProgress ? Status.Upgrade : Status.Available;
            }
        }
        public int ID
        {
            get
            {
                // Always -1.
                return -1;
            }
        }

        public List<ModuleLevel> Levels {
            get {
                if (levels == null) {
                    levels = new List<ModuleLevel>();
                }
                return levels;
            }
        }
        public ModuleType Type {
            get {
                return type;
            }
        }
        public CurrencyValue CurrentPrice {
            get {
                // While an upgrade is running the price shown is the next level's boost price;
                // otherwise it is that level's upgrade price.
                return InProgress
                    ? NextLevel.BoostPrice
                    : NextLevel.Price;
            }
        }
        public Clamper CurrentLevel {
            get {
                return currentLevelValue;
            }
        }
        public bool IsMaxUpgrade {
            get {
                // True once the index reaches the last level; for example, index 3 with 4 levels.
                // With an empty list, 0 >= -1 also makes it true.
                return (int)currentLevelValue.Current >= Levels.Count - 1;
            }
        }
        public Clamper ProgressTime {
            get {
                // While upgrading, it returns a new Clamper copying the live timer with a minimum
                // of 0; TrainingTimerRoutine stops once this reaches its minimum. At max level it
                // returns zero, otherwise the next level's full upgrade time.
                if (InProgress) {
                    return new Clamper(0, upgradeTimer.Current, upgradeTimer.Max);
                }
                if (IsMaxUpgrade) {
                    return Clamper.Zero;
                }
                return NextLevel.UpgradeTime;
            }
        }


        public List<IUIParameter> UIParameters {
            get {

                //сравнить текущие параметры юнита с параметрами уровня модуля
                var myUnit = StaticContainer.MainData.GetUnitHangar(ownerUnitID);
                // Starts from the owner unit's own UI parameter list and fills in DeltaValue on
                // it, rather than building a new list.
                List<IUIParameter> unitParams = myUnit.UIParameters(false, false);
                IUIParameter unitParameter;

                List<IUIParameter> damageParameters = new List<IUIParameter>();
                var nextLevelParams = NextLevel.Parameters;
                for (int i = 0; i < unitParams.Count; i++) {
                    unitParameter = unitParams[i];
                    for (int j = 0; j < nextLevelParams.Count; j++) {
                        // Any unit parameter named in the next level gets the delta from GetDelta.
                        // If the next level touches Damage, per-shell damage deltas are computed
                        // and copied afterwards onto unit parameters with matching names; when
                        // several shells share a name, the last one's delta remains.
                        if (nextLevelParams.GetName(j) == Setting.Damage) {
                            damageParameters = GetDamage(myUnit, false);
                        } else if (unitParameter.ParameterName == nextLevelParams.GetName(j)) {
                            var delta = GetDelta(unitParameter.ParameterName);
                            unitParameter.DeltaValue = delta;

                        }
                    }
                }

                for (int i = 0; i < damageParameters.Count; i++) {
                    for (int j = 0; j < unitParams.Count; j++) {
                        if (unitParams[j].ParameterName == damageParameters[i].ParameterName) {
                            unitParams[j].DeltaValue = damageParameters[i].DeltaValue;
                        }
                    }
                }

                return unitParams;
            }
        }

        /// <summary>
        /// Builds one damage entry per ammunition consumable of the unit, named DamageGold for
        /// golden shells and Damage for the rest.
        /// </summary>
        List<IUIParameter> GetDamage(IUnitHangar veh, bool negativeDelta = true) {
            List<UIParameter> res = new List<UIParameter>();
            List<IConsumableHangar> shells =
                    StaticContainer.MainData
                    .GetConsumablesByUnit(veh.ID, ConsumableSlotType.Ammunition)
                    .Cast<IConsumableHangar>().ToList();
            IConsumableHangar shell;

            Settings parameters = NextLevel.Parameters;
            for (int i = 0; i < shells.Count; i++) {
                shell = shells[i];
                float delta = 0;

                Clamper current = veh.GetDamageByShell(shell, true);
                // Minimum 0, current value taken from this shell's damage maximum, maximum taken
                // from the selected hangar unit's maximum Damage.
                Clamper maximum = new Clamper(0, current.Max, StaticContainer.MainData.SelectedHangarUnit.GetMaxParameter(Setting.Damage));

                if (parameters.Contains(Setting.Damage)) {
                    // Takes the Max of the level delta and scales it by the shell's own damage
                    // bonus; for example, a delta of 10 with a shell bonus of 0.2 gives 12. With
                    // negativeDelta false, a negative result becomes 0.
                    delta = GetDelta(Setting.Damage).Max;
                    delta += delta * shell.Settings[Setting.Damage].Max;
                }

                if (!negativeDelta) {
                    if (delta < 0) {
                        delta = 0;
                    }
                }

                res.Add(new UIParameter(
                    maximum, delta, 0, 0,
                    shell.IsGolden
                        ? Setting.DamageGold
                        : Setting.Damage
                        ));
            }


            return res.Cast<IUIParameter>().ToList();
        }
        /// <summary>
        /// Takes the current level's value for the setting (the last matching entry) and the next
        /// level's value (the first matching entry). Each is raised by x += x * s for the
        /// consumables in slots 0 and 1, and the result is next minus current. Example: current 10,
        /// next 15, slot 0 bonus 0.1, slot 1 empty gives 11 and 16.5, so a delta of 5.5. Returns
        /// zero when the next level lacks the setting.
        /// </summary>
        Clamper GetDelta(Setting paramName) {

            //бустеры
            var shell = StaticContainer.MainData.GetUnitHangar(ownerUnitID).InstalledConsumables.GetBySlot(0);
            var module = StaticContainer.MainData.GetUnitHangar(ownerUnitID).InstalledConsumables.GetBySlot(1);

            Clamper current = Clamper.Zero;
            // CurLvl creates a placeholder when empty, so this check always passes.
            if (CurLvl != null) {
                var curParams = CurLvl.Parameters;
                for (int z = 0; z < curParams.Count; z++) {
                    if (curParams.GetName(z) == paramName) {
                        current = curParams[z];
                    }
                }
            }

            if (shell != null) {
                current += current * shell.Settings[paramName];
            }
            if (module != null) {
                current += current * module.Settings[paramName];
            }

            //delta
            if (NextLevel != null) {
                var modulParams = NextLevel.Parameters;
                for (int j = 0; j < modulParams.Count; j++) {
                    if (modulParams.GetName(j) == paramName) {
                        Clamper levelDelta = modulParams[j];
                        if (shell != null) {
                            levelDelta += levelDelta * shell.Settings[paramName];
                        }
                        if (module != null) {
                            levelDelta += levelDelta * module.Settings[paramName];
                        }
                        return (levelDelta - current);
                    }
                }
            }
            return Clamper.Zero;
        }
        #endregion

        /// <summary>
        /// Stores the owner ID first, even when it then returns early for an empty level list or a
        /// negative level. A level past the end is logged and clamped to the last index; for
        /// example, level 5 with 3 levels becomes 2. The level is cached only after these checks.
        /// </summary>
        public void Init(int parent) {
            ownerUnitID = parent;

            if (Levels.Count == 0) {
                return;
            }
            if (currentLevelValue.Current < 0) {
                return;
            }
            if (currentLevelValue.Current > Levels.Count - 1) {
                Debug.LogErrorFormat("Modules of '{0}': current level '{1}' is too big! Maximum: '{2}'!", Name, currentLevelValue.Current, Levels.Count - 1);
                currentLevelValue.Current = Levels.Count - 1;
            }
            currentLevel = Levels[(int)currentLevelValue.Current];
        }

        public void SetProgress(bool val) {
            inProgress = val;
            // Any running countdown is stopped first, so only one routine ticks at a time; passing
            // false just stops it.
            if (timerRoutine != null) {
                StaticContainer.RoutineManager.StopStaticRoutine(timerRoutine);
            }
            if (val) {
                timerRoutine = StaticContainer.RoutineManager.StartStaticRoutine(this, TrainingTimerRoutine());
            }
        }
        public void SetRemainTime(double val, IUnitHangar myVeh) {
            remainTime = val;
            // A positive remaining time starts the countdown, and zero or a negative value stops
            // it; the unit is then notified either way.
            SetProgress(remainTime > 0);

            myVeh.OnModuleUpgrade(this, false, true);

        }

        public void Boost() {
            // Finishes at once without LevelUp or Apply; the unit learns of it through
            // OnModuleUpgrade with boosted true.
            EndUpgrade(true);
        }

        void EndUpgrade(bool boosted = false) {

            SetProgress(false);
            var veh = StaticContainer.MainData.GetUnitHangar(ownerUnitID);
            // At the top level nothing is changed and the unit is only notified.
            if (IsMaxUpgrade) {
                veh.OnModuleUpgrade(this, boosted, false);
                return;
            }

            if (!boosted) {
                // A countdown that ends normally advances the level and re-applies it, removing
                // the previous level's contribution before adding the new one.
                LevelUp();
                Apply(veh.Settings, true);
            }

            veh.OnModuleUpgrade(this, boosted, false);
        }

        /// <summary>
        /// No bounds check, so callers must ensure IsMaxUpgrade is false first, as EndUpgrade does.
        /// </summary>
        public void LevelUp() {
            currentLevelValue.Current += 1;
            currentLevel = Levels[(int)currentLevelValue.Current];
        }
        public void SetLevel(int lvl) {
            // Changes only the number; the cached currentLevel stays as it was until Init or
            // LevelUp runs.
            currentLevelValue.Current = lvl;
        }

        public void StopProgressRoutine() {
            if (timerRoutine != null) {
                StaticContainer.RoutineManager.StopStaticRoutine(timerRoutine);
            }
        }

        /// <summary>
        /// Does nothing for a negative level or when no level is cached. Otherwise, each
        /// current-level parameter is added into the target setting of the same name through
        /// Clamper.Summ.
        /// </summary>
        public void Apply(Settings targetSettings, bool levelUp = false) {

            if (currentLevelValue.Current < 0 || currentLevel == null) {
                return;
            }

            if (levelUp) {
                // On a level-up, the previous level's values are subtracted first, so
                // contributions from successive levels do not pile up.
                RemovePrevLevelChanges(targetSettings);
            }

            //параметры уровней состоят из процентов
            for (int i = 0; i < targetSettings.Count; i++) {
                for (int j = 0; j < CurLvl.Parameters.Count; j++) {
                    Setting curSetting = CurLvl.Parameters.GetName(j);
                    if (curSetting == targetSettings.GetName(i)) {
                        Clamper value = targetSettings[i];
                        value.Summ(CurLvl.Parameters[j]);
                    }
                }
            }
        }

        void RemovePrevLevelChanges(Settings targetSettings) {
            if (PrevLvl == null) {
                return;
            }

            for (int i = 0; i < targetSettings.Count; i++) {
                for (int j = 0; j < PrevLvl.Parameters.Count; j++) {
                    Setting curSetting = PrevLvl.Parameters.GetName(j);
                    if (curSetting == targetSettings.GetName(i)) {
                        Clamper curParam = targetSettings[i];
                        // Subtracts the previous level's value from the matching target setting
                        // and writes the result back through Set.
                        curParam.Set(curParam - PrevLvl.Parameters[j]);
                    }
                }
            }
        }

        IEnumerator TrainingTimerRoutine() {
            // Seeds the timer with remainTime clamped into the range 0 to the next level's upgrade
            // time, with that upgrade time as the maximum.
            upgradeTimer.Set(0, Mathf.Clamp((float)remainTime, 0, NextLevel.UpgradeTime.Current), NextLevel.UpgradeTime.Current);
            var timer = 0.5f;
            WaitForSeconds waiter = new WaitForSeconds(timer);
            // Subtracts 0.5 before each half-second wait, so the first step happens immediately; a
            // remaining time of 3 seconds ends after about 6 steps.
            while (!ProgressTime.Minimum) {
                upgradeTimer.Current -= timer;
                yield return waiter;
            }
            EndUpgrade(false);
        }
    }
}

/*
 * Renders one player row in the battle roster or the results list. Every row shows the name,
 * team-colored backgrounds, frags, deaths and a rank chevron. PlayerResult rows add place and
 * damage; other rows add unit class, unit name, level, a killer mark and the destroyed state.
 * OnSetup stores the player, Init draws it and requests a UI sound, and UpdateUI can be called
 * again with fresh data. Widgets used on every update are looked up by name once and cached.
 */
using System.Collections.Generic;
using UnityEngine;
using RENRELOR;
using PSY;

namespace RENRELOR
{
    public class ItemBattlePlayer : ARController
    {
        /// <summary>
        /// Инициализация игрока.
        /// </summary>
        private IUIPlayer player;


        /// <summary>
        /// Background colors by index: 0 for our team, 1 for the other team, 2 for the local
        /// player, so at least three entries are needed.
        /// </summary>
        public List<Color> colors = new List<Color>();

        #region Цвета результатов
        // Хотфикс XD-812 
        // Так легче управлять - чем дизайнер уже настроил виджет - чем этим заниматься.
        [Header("Цвета первых мест")]
        [SerializeField]
        private Color[] placesColors = new Color[0];
        #endregion

        #region Виджеты
        private PSYWidget place;
        /// <summary>
        /// Each lazy getter looks up a widget by name on first use and caches it. A null result is
        /// looked up again on the next access.
        /// </summary>
        private PSYWidget PlaceBack
        {
            get
            {
                if (placeBack == null)
                {
                    placeBack = view.GetWidget("NumberBack");
                }
                return placeBack;
            }
        }
        private PSYWidget placeStrip;
        private PSYWidget Place
        {
            get
            {
                if (place == null)
                {
                    place = view.GetWidget("NumberValue");
                }
                return place;
            }
        }
        private PSYWidget PlaceStrip
        {
            get
            {
                if (placeStrip == null)
                {
                    placeStrip = view.GetWidget("Strip");
                }
                return placeStrip;
            }
        }
        private PSYWidget rank;
        private PSYWidget Rank
        {
            get
            {
                if (rank == null)
                {
                    rank = view.GetWidget("Rank");
                }
                return rank;
            }
        }
        private PSYWidget unitLevel;
        private PSYWidget UnitLevel
        {
            get
            {
                if (unitLevel == null)
                {
                    unitLevel = view.GetWidget("UnitLevel");
                }
                return unitLevel;
            }
        }
        private PSYWidget placeBack;
        #endregion

        protected override void OnSetup(PSYParams param)
        {
            // A null player logs an error and keeps any earlier player. Init then draws that
            // earlier player, or logs again from UpdateUI if there is none.
            if (param.Get<IUIPlayer>(0) == null)
            {
                Debug.LogError("Player == NULL", gameObject);
                return;
            }
            player = param.Get<IUIPlayer>(0);
        }

        protected override void Init()
        {
            UpdateUI(player);
            PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound));
        }

        /// <summary>
        /// Обновление UI
        /// </summary>
        public void UpdateUI(IUIPlayer _player)
        {
            if (view == null)
            {
                Debug.LogError($"[ItemBattlePlayer] {name} view is null!");
                return;
            }

            // The new player is stored before the null check, so a null argument clears the stored
            // one.
            player = _player;

            if (player == null)
            {
                Debug.LogError(name + " player is null!", gameObject);
                return;
            }
            int managerTeam = StaticContainer.GameManager.Team;
            view.SetWidget("Name", player.Name);
            // Moderators, and runs in the editor, get the names of human players recolored.
            if (StaticContainer.Profile.IsModerator || Application.isEditor)
            {
                if (!player.IsBot)
                {
                    view.SetWidget("Name", new Color(255f, 255f, 0f, 255f));
                }
            }
            PSYWidget background1 = view.GetWidget("Background1");
            PSYWidget background2 = view.GetWidget("Background2");

            // The second background's alpha is saved so the top-three number backs take the same
            // transparency.
            float alfa = background2.color.a;

            if (player.IsMe)
            {
                background1.SetColor(colors[2]);
                background2.SetColor(colors[2]);
            }
            else
            {
                background1.SetColor((player.Team == managerTeam) ? colors[0] : colors[1]);
                background2.SetColor((player.Team == managerTeam) ? colors[0] : colors[1]);
            }
            if (view.item == PSYItem.PlayerResult)
            {
                // The place comes from the row's position among its siblings, so rows must already
                // be in order; sibling 0 shows place 1.
                int siblingIndex = Rect.GetSiblingIndex();

                Place.Set(siblingIndex + 1);
                //По местам - раскрашиваем тусклым цветом и цветным разделителем.
                if (siblingIndex < 3)
                {
                    // In the top three, the strip takes the full place color and the number back
                    // takes the same color at the background's alpha. For example, sibling 1 uses
                    // placesColors[1].
                    var numberColor = placesColors[siblingIndex]; 
                    PlaceStrip.SetColor(numberColor);
                    numberColor.a = alfa;
                    PlaceBack.SetColor(numberColor);
                }
                else
                {
                    // Fourth place and lower reuse the second background's color for the number
                    // back.
                    PlaceBack.Set(background2.color);
                }
                // The strip is shown only for the top three.
                PlaceStrip.Rect.gameObject.SetActive(siblingIndex < 3);

                view.SetWidget("Damage", player.GetStatisticItem(StatisticParameter.Damage));
            }
            else
            {
                view.SetWidget("Class", GetUnitClass());
                view.SetWidget("Tank", player.UnitName);
                UnitLevel.Set(PSYTools.GetRomanNumber(player.UnitLevel));
                if (player.IsKiller)
                {
                    view.GetWidget("Killer").SetAlpha(1);
                    // Custom1 starts only when it is not already playing, so repeated updates of a
                    // killer don't restart it.
                    if (!view.GetSet(PSYAnimationEvent.Custom1).isPlaying)
                        view.PlayAnimation(PSYAnimationEvent.Custom1);

                }
                // Destroyed players' rows are disabled, and rows are enabled again once the flag
                // clears.
                if (player.IsDestroyed)
                {
                    view.Disable();
                }
                else
                {
                    view.Enable();
                }
            }
            view.SetWidget("Frags", player.GetStatisticItem(StatisticParameter.Kills));
            view.SetWidget("Deaths", player.GetStatisticItem(StatisticParameter.Deaths).ToString());


            // The level is capped at 35 and written back to the player object, so any higher
            // level, e.g. 40, loads Chevron_Small_35.
            if (player.PlayerLevel > 35)
            {
                player.PlayerLevel = 35;
            }

            Rank.Set(ARGUETools.LoadSprite($"Chevron_Small_{player.PlayerLevel}", true));

        }

        /// <summary>
        /// Класс танка
        /// </summary>
        /// <returns></returns>
        private Sprite GetUnitClass()
        {
            // Starts empty. A class outside the three cases stays empty, or becomes "_Premium"
            // alone for a premium unit.
            string nameClass = string.Empty;

            switch (player.UnitClass)
            {
                case UnitClass.Light:
                    nameClass = "TankType_Light";
                    break;

                case UnitClass.Medium:
                    nameClass = "TankType_Medium";
                    break;

                case UnitClass.Heavy:
                    nameClass = "TankType_Heavy";
                    break;
            }

            if (player.UnitIsPremium)
            {
                nameClass += "_Premium";
            }

            return ARGUETools.LoadSprite(nameClass, true);
        }
    }
}

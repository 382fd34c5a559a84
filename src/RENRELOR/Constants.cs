/*
 * Shared gameplay tuning values: starting prices and the ratios that raise them, damage
 * multipliers and random damage bounds, newbie limits, the loading scene name and the room-entry
 * wait time. Most are ObscuredInt or ObscuredFloat from the CodeStage anti-cheat library, which
 * keep the value masked in memory and convert implicitly to int or float where they are read.
 */
namespace RENRELOR
{
    using CodeStage.AntiCheat.ObscuredTypes;

    public class Constants
    {
        public static readonly ObscuredInt BONUS_START_PRICE = 1;
        public static readonly ObscuredInt PROLONG_START_PRICE = 4;
        public const string LOADING_SCENE_NAME = "LoadingScene";
        public const float MAX_ENTER_ROOM_WAITING = 6f;
        public static readonly ObscuredFloat NEWBIE_DAMAGE_RATIO = 0.5f;
        public static readonly ObscuredFloat CRIT_DAMAGE_RATIO = 1.31f;
        public static readonly ObscuredFloat NORM_DAMAGE_RATIO = 0.71f;
        /// <summary>
        /// The lower and upper bounds of a random damage factor, from 0.9 to 1.1 around 1.
        /// </summary>
        public static readonly ObscuredFloat RANDOM_DAMAGE_RATIO_LOWER_BOUND = 0.9f;
        public static readonly ObscuredFloat RANDOM_DAMAGE_RATIO_UPPER_BOUND = 1.1f;
        public static readonly ObscuredFloat BONUS_PRICE_INCREASE_RATIO = 2f;
        public static readonly ObscuredFloat PROLONG_PRICE_INCREASE_RATIO = 2f;
        public static readonly ObscuredInt NEWBIE_BATTLES_AMOUNT = 5;
        public static readonly ObscuredInt NEWBIE_VEHICLE_ID = 1;
    }
}

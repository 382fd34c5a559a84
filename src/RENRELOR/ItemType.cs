/*
 * There is no None member, so an unset value reads as ItemBattleChat.
 */
namespace RENRELOR
{
    public enum ItemType
    {
        ItemBattleChat,
        ItemResult,
        ItemTeamPlayer,
        ItemDamageContext,
        ItemLoadMap,
        ItemTankInBattle,
        ItemTankClass,
        ItemSetting
    }
}

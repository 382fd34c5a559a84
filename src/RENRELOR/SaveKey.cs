/*
 * Keys passed to Save and Load. None is zero and Expa is 13.
 */
namespace RENRELOR
{
    public enum SaveKey
{
    None,
    Login,
    Unit,
    Weapon,
    Password,
    Battles,
    Victories,
    RememberPassword,
    Credits,
    Experience,
    ItemShop,
    Status,
    Crew,
    Expa
}
}

/*
 * The names of the game's parameters: of units (HP, Armor, Damage, RPM, speeds), of consumables and
 * shells (ammunition, damage kinds, cooldown, duration) and of buffs and crew skills. The data gives
 * them by number, in this order. DebuffTimeСutter is spelt with a Cyrillic "С" as the code writes it.
 */
namespace RENRELOR
{
    public enum Setting
    {
        None,
        HP,
        Armor,
        Damage,
        RPM,
        MovingSpeed,
        TurnSpeed,
        TurretSpeed,
        Duration,
        Cooldown,
        Count,
        AmmoAmount,
        GoldenAmmoAmount,
        DamageGold,
        GoldDamage,
        SilverDamage,
        GoldenAntisplashDamage,
        BurningDamage,
        DamageAbsorption,
        DamageAbsorptionProbability,
        OneShotProbability,
        TurnSpeedChangeProbability,
        CrewSkillsMultiplier,
        DebuffTimeСutter,
        Water
    }
}

/*
 * The gun of a battle unit. Use fires it and UpdateTimer moves its reload on; as a sender it tells
 * its subscribers (camera, physics and effect parts) of every shot with Message.WeaponUsed.
 */
using RENRELOR;

public interface IUnitWeapon : IWeapon, ISender
{
}

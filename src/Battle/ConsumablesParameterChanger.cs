/*
 * What a shell changer consumable does to one installed shell when it is used. A consumable with
 * shell buffs starts them on the shell's owner (the buff dispatcher times them and applies them to
 * the owner's shells). One without buffs adds each of its parameters that the shell also has (its
 * damage share, for instance) to the shell's parameter for the rest of the battle. Duration and
 * cooldown belong to the consumable itself and are not passed on.
 */
using System.Collections.Generic;
using RENRELOR;

public class ConsumablesParameterChanger : IUseConsumable
{
    private readonly Consumable consumable;
    private readonly IConsumableBattle shell;
    private readonly Settings settings;
    private readonly List<Buff> buffs;

    public ConsumablesParameterChanger(Consumable consumable, IConsumableBattle shell, Settings settings, List<Buff> buffs)
    {
        this.consumable = consumable;
        this.shell = shell;
        this.settings = settings;
        this.buffs = buffs;
    }

    public void Use()
    {
        if (StartShellBuffs())
        {
            return;
        }

        if (shell == null || settings == null)
        {
            return;
        }

        for (int i = 0; i < settings.Count; i++)
        {
            Setting name = settings.GetName(i);
            if (name == Setting.Duration || name == Setting.Cooldown || settings[i] == null)
            {
                continue;
            }
            if (shell.Settings.Contains(name))
            {
                shell.Settings[name].Summ(settings[i]);
            }
        }

    }

    private bool StartShellBuffs()
    {
        IBuffDispatcher dispatcher = StaticContainer.BuffDispatcher;
        if (buffs == null || buffs.Count == 0 || consumable == null || consumable.Owner == null || dispatcher == null)
        {
            return false;
        }

        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i] == null)
            {
                continue;
            }
            Buff buff = buffs[i].CreateNew();
            buff.forShells = true;
            buff.impactType = ImpactType.Timer;
            buff.MyConsumable = consumable;
            buff.ConsumableOwnerID = consumable.ID;
            buff.performerID = consumable.Owner.OwnerID;
            dispatcher.AddBuff(consumable.Owner, buff, false);
        }
        return true;
    }
}

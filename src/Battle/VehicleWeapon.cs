/*
 * The gun of a VehicleController. Use fires the tank's shell (see VehicleController.TakeShell) if the
 * gun is loaded: the shot flies from the shot point along the cannon, the gun reloads for the tank's
 * reload time (from its RPM) and the shell's ammunition goes down by one. Each shot is told to the
 * gun's subscribers as Message.WeaponUsed (shell id, shot point, whether it is the player's own) and
 * counted as a shot; UpdateTimer, called every frame by the tank, moves the reload on.
 */
using System.Collections.Generic;
using RENRELOR;
using UnityEngine;

public class VehicleWeapon : IUnitWeapon
{
    private readonly VehicleController owner;
    private List<ISubscriber> subscribers;
    private float reloadTime;
    private float reloadLeft;

    public VehicleWeapon(VehicleController owner)
    {
        this.owner = owner;
    }

    /// <summary>0 right after a shot, 1 when the gun is loaded.</summary>
    public float ReloadingProgress
    {
        get { return reloadLeft <= 0f || reloadTime <= 0f ? 1f : Mathf.Clamp01(1f - reloadLeft / reloadTime); }
    }

    public void UpdateTimer()
    {
        if (reloadLeft > 0f)
        {
            reloadLeft = Mathf.Max(0f, reloadLeft - Time.deltaTime);
        }
    }

    public void Use()
    {
        if (reloadLeft > 0f || !owner.IsAvailable)
        {
            return;
        }
        IConsumableBattle shell;
        if (!owner.TakeShell(out shell))
        {
            return;
        }
        Transform shotPoint = owner.TurretController.ShotPoint != null ? owner.TurretController.ShotPoint : owner.Transform;
        int consumableId = shell != null ? shell.ID : -1;
        Shell projectile = new Shell(owner, consumableId, owner.ShotDamage(shell), ShellItemOf(consumableId));

        reloadTime = owner.ReloadTime;
        reloadLeft = reloadTime;
        if (shell != null && shell.Amount != null)
        {
            shell.ChangeAmount(-1);
            if (owner.UnitBattle != null)
            {
                owner.UnitBattle.Event(Message.ConsumableUsed, shell.ID, shell.Amount, shell.ActiveTime.Max, shell.CoolDown.Max, shell.SlotType);
            }
        }

        BattleStatisticsManager.Add(owner.OwnerID, StatisticParameter.Shots, 1);
        Event(Message.WeaponUsed, consumableId, shotPoint, owner.IsMine);
        owner.SendMessageToFX(Message.EffectRequest, EffectTarget.Shot, true);
        if (owner.IsMine)
        {
            owner.Event(Message.StatisticUpdate, StatisticParameter.Shots, consumableId, projectile.Damage);
        }

        if (projectile.Fly(shotPoint.position, shotPoint.forward))
        {
            if (projectile.Target != null && projectile.Target.IsAvailable)
            {
                BattleStatisticsManager.Add(owner.OwnerID, StatisticParameter.Hits, 1);
                if (owner.IsMine)
                {
                    owner.Event(Message.StatisticUpdate, StatisticParameter.Hits, projectile.Target.OwnerID, consumableId, (float)projectile.Damage);
                }
            }
            projectile.Explode();
        }
    }

    private static ShellItem ShellItemOf(int consumableId)
    {
        IMainData mainData = StaticContainer.MainData;
        IShellItemHolder holder = mainData != null ? mainData.LoadShellItemHolder() : null;
        return holder != null && consumableId >= 0 ? holder.GetById(consumableId) : null;
    }

    #region ISender

    public string Description
    {
        get { return "[VehicleWeapon] " + owner.name; }
        set { }
    }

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

    public void AddSubscriber(ISubscriber subscriber)
    {
        if (subscriber == null || Subscribers.Contains(subscriber))
        {
            return;
        }
        Subscribers.Add(subscriber);
    }

    public void RemoveSubscriber(ISubscriber subscriber)
    {
        Subscribers.Remove(subscriber);
    }

    public void Event(Message message, params object[] parameters)
    {
        for (int i = 0; i < Subscribers.Count; i++)
        {
            Subscribers[i].Reaction(message, parameters);
        }
    }

    #endregion
}

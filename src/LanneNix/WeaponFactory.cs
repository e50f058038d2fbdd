/*
 * Hands out weapons from three pools of 100 prebuilt instances, one pool per weapon type.
 * CreateEngineComponent picks the pool from the weapon type in the factory's current Attributes
 * and dequeues from it. Free puts a weapon back in the pool that matches its own type.
 */
using System;
using System.Collections.Generic;

namespace LanneNix
{
    public class WeaponFactory : EngineComponentFactory
    {
        private const int WEAPON_CACHE_COUNT = 100;
        
        Queue<WeaponRifle> rifleCache;
        Queue<WeaponRocketLauncher> rocketCache;
        Queue<WeaponGrenadeLauncher> grenadeCache;

        public WeaponFactory()
            : base()
        {
            attributes = new WeaponAttributes();
            rifleCache = new Queue<WeaponRifle>();
            for (int i = 0; i < WEAPON_CACHE_COUNT; i++)
            {
                rifleCache.Enqueue(new WeaponRifle());
            }
            rocketCache = new Queue<WeaponRocketLauncher>();
            for (int i = 0; i < WEAPON_CACHE_COUNT; i++)
            {
                rocketCache.Enqueue(new WeaponRocketLauncher());
            }
            grenadeCache = new Queue<WeaponGrenadeLauncher>();
            for (int i = 0; i < WEAPON_CACHE_COUNT; i++)
            {
                grenadeCache.Enqueue(new WeaponGrenadeLauncher());
            }
        }
        
        public void Free(Weapon w)
        {
            WeaponAttributes wa = w.WeaponAttributes;
            if (wa.WeaponType.Value.Equals(WeaponType.WEAPON_TYPE_RIFLE))
            {
                // The weapon's type must match its class or the cast throws; a weapon of any other
                // type is not pooled.
                this.rifleCache.Enqueue((WeaponRifle)w);
            }
            else if (wa.WeaponType.Value.Equals(WeaponType.WEAPON_TYPE_ROCKET_LAUNCHER))
            {
                this.rocketCache.Enqueue((WeaponRocketLauncher)w);
            }
            else if (wa.WeaponType.Value.Equals(WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER))
            {
                this.grenadeCache.Enqueue((WeaponGrenadeLauncher)w);
            }
        }

        protected override EngineComponent CreateEngineComponent()
        {
            Weapon e = null;
            WeaponAttributes a = (WeaponAttributes)Attributes;
            if (a.WeaponType.Value.Equals(WeaponType.WEAPON_TYPE_RIFLE))
            {
                // Queue.Dequeue throws InvalidOperationException once a pool is empty, so at most
                // 100 of each type can be out at once unless some are freed.
                e = this.rifleCache.Dequeue();
            }
            else if (a.WeaponType.Value.Equals(WeaponType.WEAPON_TYPE_ROCKET_LAUNCHER))
            {
                e = this.rocketCache.Dequeue();
            }
            else if (a.WeaponType.Value.Equals(WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER))
            {
                e = this.grenadeCache.Dequeue();
            }
            // Returns null when the type matches none of the three pools.
            return e;
        }
    }
}

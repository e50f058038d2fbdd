/*
 * Pools projectiles: the constructor pre-creates 1000, each with an id from the IdFactory,
 * CreateEngineComponent hands out the oldest queued one, and Free queues it again for reuse.
 */
using System.Collections.Generic;

namespace LanneNix
{
    public class ProjectileFactory : GameMapComponentFactory
    {
        private const int PROJECTILE_CACHE_COUNT = 1000;
        private Queue<Projectile> cache;


        public ProjectileFactory(IdFactory idFactory)
            : base(idFactory)
        {
            cache = new Queue<Projectile>();
            attributes = new ProjectileAttributes();

            for (int i = 0; i < PROJECTILE_CACHE_COUNT; i++)
            {
                Projectile p = new Projectile();
                p.Id = idFactory.NextId();
                cache.Enqueue(p);
            }
        }

        public void Free(Projectile p)
        {
            cache.Enqueue(p);
        }

        /// <summary>
        /// Queue.Dequeue throws InvalidOperationException once all pooled projectiles are out and
        /// not freed.
        /// </summary>
        protected override EngineComponent CreateEngineComponent()
        {
            return cache.Dequeue();
        }
    }
}

/*
 * Pools Explosion objects for the EngineComponentFactory base: the constructor fills a queue,
 * creation dequeues from it, and Free enqueues one for reuse.
 */
using System.Collections.Generic;

namespace LanneNix
{
    public class ExplosionFactory : EngineComponentFactory
    {
        /// <summary>
        /// The number of explosions to have at first
        /// </summary>
        private const int EXPLOSION_CACHE_COUNT = 1000;
        private Queue<Explosion> cache;

        public ExplosionFactory()
        {
            attributes = new ExplosionAttributes();
            cache = new Queue<Explosion>();
            for (int i = 0; i < EXPLOSION_CACHE_COUNT; i++)
            {
                cache.Enqueue(new Explosion());
            }
        }

        public void Free(Explosion p)
        {
            cache.Enqueue(p);
        }

        protected override EngineComponent CreateEngineComponent()
        {
            // Queue.Dequeue throws InvalidOperationException when the queue is empty, which
            // happens once all 1000 pooled explosions are out and none has been returned through
            // Free.
            return cache.Dequeue();
        }
    }
}

/*
 * Supplies launchers from a pool of 100 built up front, handing them out through the base
 * factory's CreateEngineComponent hook.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;


namespace LanneNix
{
    public class LauncherFactory : EngineComponentFactory
    {
        private Queue<Launcher> cache;
        private int CACHE_COUNT = 100;

        public LauncherFactory()
        {
            this.attributes = new LauncherAttributes();
            cache = new Queue<Launcher>();
            for (int i = 0; i < CACHE_COUNT; ++i)
            {
                this.cache.Enqueue(new Launcher());
            }
        }

        protected override EngineComponent CreateEngineComponent()
        {
            // The queue is filled only in the constructor, so the 101st call finds it empty and
            // Queue.Dequeue throws InvalidOperationException.
            return cache.Dequeue();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    /// <summary>
    /// Factory that makes barracks objects
    /// </summary>
    class BarracksFactory:GameMapComponentFactory
    {
        /// <summary>
        /// Cache of objects
        /// </summary>
        private Queue<Barracks> cache;
        /// <summary>
        /// Size  of cache
        /// </summary>
        private int CACHE_COUNT = 10;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idFactory"></param>
        public BarracksFactory(IdFactory idFactory)
            : base(idFactory)
        {
            attributes = new BarracksAttributes();
            cache = new Queue<Barracks>();

            //Add objects to cache
            for (int i = 0; i < CACHE_COUNT; i++)
            {
                Barracks barracks = new Barracks();
                barracks.Id = idFactory.NextId();
                this.cache.Enqueue(barracks);
            }
        }

        /// <summary>
        /// Grab instance of barracks from cache
        /// </summary>
        /// <returns></returns>
        protected override EngineComponent CreateEngineComponent()
        {
            return cache.Dequeue();
        }
    }
}

/*
 * Hands out grunts from a queue of 100 prebuilt instances, each given an id at construction, and
 * takes them back through Free for reuse.
 */
namespace LanneNix {
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

  public class GruntFactory : GameMapComponentFactory {
    private const int GRUNT_CACHE_COUNT = 100;

    // cache for the grunts
    private Queue<Grunt> cache;
    public GruntFactory(IdFactory idFactory) : base(idFactory) {
      this.attributes = new GruntAttributes();
      this.cache = new Queue<Grunt>();
      for(int idx = 0; idx < GruntFactory.GRUNT_CACHE_COUNT; idx++) {
        Grunt w = new Grunt();
        w.Id = idFactory.NextId();
        this.cache.Enqueue(w);
      }
    }

    public void Free(Grunt w) {
      this.cache.Enqueue(w);
    }
    protected override EngineComponent CreateEngineComponent() {
      // Dequeue throws once every cached grunt is out and none have been freed.
      return this.cache.Dequeue();
    }
  }
}

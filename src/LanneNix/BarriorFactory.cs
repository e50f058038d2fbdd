/*
 * Factory that builds a new Barrior on each CreateEngineComponent call, gives it the next id, and
 * uses BarriorAttributes as its attributes.
 */
namespace LanneNix {
  using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

  public class BarriorFactory : GameMapComponentFactory {
    public BarriorFactory(IdFactory idFactory) : base(idFactory) {
			this.attributes = new BarriorAttributes();
    }
    protected override EngineComponent CreateEngineComponent() {
      Barrior barrior = new Barrior();
      barrior.Id = this.idFactory.NextId();
      return barrior;
    }
  }
}

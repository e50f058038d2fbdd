/*
 * Factory whose CreateEngineComponent hook produces a new Clouds component.
 */
namespace LanneNix
{
    public class CloudsFactory : EngineComponentFactory
    {
        public CloudsFactory() : base() { }

        protected override EngineComponent CreateEngineComponent()
        {
            return new Clouds();
        }
    }
}

/*
 * The attribute set for Clouds, whose ConstructObject override supplies a new CloudsAttributes
 * instance.
 */
namespace LanneNix
{
    public class CloudsAttributes : EngineComponentAttributes
    {
        public CloudsAttributes() : base() { }

        protected override EngineComponentAttributes ConstructObject()
        {
            return new CloudsAttributes();
        }
    }
}

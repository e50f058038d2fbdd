namespace LanneNix
{
    /// <summary>
    /// Base of the factories: copies the asked-for attributes into its own,
    /// takes a component and initializes it with them.
    /// </summary>
    public abstract class EngineComponentFactory
    {
        protected EngineComponentAttributes attributes;

        public EngineComponentAttributes Attributes
        {
            get { return attributes; }
        }

        protected abstract EngineComponent CreateEngineComponent();

        public EngineComponent Create(EngineComponentAttributes a)
        {
            a.CopyTo(attributes);
            EngineComponent ec = CreateEngineComponent();
            ec.Initialize(attributes);
            return ec;
        }
    }
}

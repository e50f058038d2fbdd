namespace LanneNix
{
    /// <summary>
    /// Attributes of an explosion
    /// </summary>
    public partial class ExplosionAttributes:EngineComponentAttributes
    {
        /// <summary>
        /// Current radius of the explosion
        /// </summary>
        private float currentScale;

        /// <summary>
        /// Minimum radius to grow to
        /// </summary>
        float minScale;

        /// <summary>
        /// Max radius to grow to
        /// </summary>
        float maxScale;

        /// <summary>
        /// How fast the explosion grows
        /// </summary>
        float scaleStep;
        /// <summary>
        /// How long the scale stays at it's max value
        /// </summary>
        private int scaleWaitTime = 3000;

        /// <summary>
        /// How much damage the explosion does
        /// </summary>
        private float damage=.05f;

       

        /// <summary>
        /// Get/set the damage dealt by the explosion
        /// </summary>
        public float Damage
        {
            get { return damage; }
            set { damage = value; }
        }

        /// <summary>
        /// Get/set the minScale of explosion
        /// </summary>
        public float MinScale
        {
            get { return minScale; }
            set { minScale = value; }
        }
        

       /// <summary>
       /// Get/set the maxScale of explosion
       /// </summary>
        public float MaxScale
        {
            get { return maxScale; }
            set { maxScale = value; }
        }
        /// <summary>
        /// Get/set the scaleStep of explosion
        /// </summary>
        public float ScaleStep
        {
            get { return scaleStep; }
            set { scaleStep = value; }
        }
       
        /// <summary>
        /// Get/Set Scale
        /// </summary>
        public float CurrentScale
        {
            get
            {
                return currentScale;
            }
            set
            {
                currentScale = value;
            }
        }

        /// <summary>
        /// The amount of time the explosion is full scale
        /// </summary>
        public int ScaleWaitTime
        {
            get { return scaleWaitTime; }
            set { scaleWaitTime = value; }
        }
    }
}

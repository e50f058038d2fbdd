using System;

namespace LanneNix
{
    /// <summary>
    /// Attributes of a component that stands on the game map.
    /// </summary>
    [Serializable]
    public abstract class GameMapComponentAttributes : EngineComponentAttributes
    {
        public GameMapComponentAttributes()
        {
            Influence = new FloatAttribute();
            Type = new GameAttribute<GameMapComponentType>();
            Type.Value = new GameMapComponentType();
        }

        public FloatAttribute Influence { get; set; }

        public float MaxInfluence { get; set; }

        /// <summary>
        /// How costly the cells under this component are to walk on.
        /// </summary>
        public int Weight { get; set; }

        public float Speed { get; set; }

        public GameAttribute<GameMapComponentType> Type { get; set; }

        public override void CopyTo(EngineComponentAttributes c)
        {
            base.CopyTo(c);
            GameMapComponentAttributes gmca = (GameMapComponentAttributes)c;
            gmca.Influence.SetValue(Influence.GetValue());
            gmca.MaxInfluence = MaxInfluence;
            gmca.Weight = Weight;
            gmca.Speed = Speed;
            gmca.Type.Value = Type.Value;
        }
    }
}

/*
 * A serializable holder for a player's integer stats and remaining points, with a parameterless
 * constructor and plain auto-properties.
 */
using System;

namespace LanneNix
{
    [Serializable]
    public class PlayerLevel
    {
        public PlayerLevel(){}
        public int Resistance {get; set;}
        public int Speed {get; set;}
        public int Enticer { get; set; }
        public int Persuader { get; set; }
        public int ParadigmShifter { get; set; }
        public int PointRemaining { get; set; }
    }
}

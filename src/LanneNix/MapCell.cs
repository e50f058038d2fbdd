using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace LanneNix 
{
    public class MapCell
    {
        List<VerifyWeightChange> weightChangeListeners;

        public int Id { get; set; }
        List<GameMapComponent> register;
        
        List<MapCell> adjacentCells;

        public MapCell() 
        {
            weightChangeListeners = new List<VerifyWeightChange>();
            weightChangeListeners.Capacity = 5;

            adjacentCells = new List<MapCell>();
            
            register = new List<GameMapComponent>();
            register.Capacity = 5;
            Weight = 1;
        }

        public List<MapCell> AdjacentCells
        {
            get { return adjacentCells; }
            set { adjacentCells = value; } 
        }

        // cells start with weight 1;
        // cells that are filled with barracks or civilians
        // or grunts are costly to walk on.
        public int Weight { get; set; }
        public List<GameMapComponent> Register { get { return register; } }

        public bool AddComponent(GameMapComponent gmc)
        {
            
            bool permission = true;

            int weightOfComponent = gmc.GameMapComponentAttributes.Weight;
            
            //assume cell is occupied by the person we're pathing to, so don't bother checking.
            //or, the cell's weight won't be affected by the new component.
            if (weightOfComponent != 0)
            {
                for (int i = 0; i < weightChangeListeners.Count; i++)
                {
                    VerifyWeightChange vwc = weightChangeListeners[i];
                    if (!vwc(gmc))
                    {
                        permission = false;
                        break;
                    }
                }
            }

            if (permission)
            {
                register.Add(gmc);
                Weight += weightOfComponent;
            }

            return permission;
        }

        // called when a GameMapComponent actually leaves the game map
        public void RemoveComponent(GameMapComponent gmc)
        {
            this.register.Remove(gmc);
            this.Weight -= gmc.GameMapComponentAttributes.Weight;
        }

        public void AddWeightChangeVerifyListener(VerifyWeightChange vwc)
        {
            weightChangeListeners.Add(vwc);
        }

        public void RemoveWeightChangeVerifyListener(VerifyWeightChange vwc)
        {
            weightChangeListeners.Remove(vwc);
        }
    }
}

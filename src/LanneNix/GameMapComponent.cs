/*
 * A component placed on the game map that registers itself in every map cell its bounds cover,
 * carries a team and an influence value, and spins at a rate tied to that influence. A position
 * change runs through VerifyPositionChange, which takes the component out of its old cells and
 * adds it to the newly covered ones. If any cell refuses it, the move is rolled back to the old
 * cells. The listener each cell is given is VerifyWeightChange, which rejects another component
 * whose proposedPosition overlaps this one. When influence drops below zero, InfluenceChange flips
 * the team between TEAM_A and TEAM_B, makes the influence positive again, reverses the spin and
 * schedules a delayed sound; the colour is recomputed after every influence change.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace LanneNix
{
    public class GameMapComponent : EngineComponent
    {
        /// <summary>
        /// Cells this component is currently registered in, each with VerifyWeightChange attached
        /// as its verify listener.
        /// </summary>
        private List<MapCell> footPrintCells;
        /// <summary>
        /// Spare list that takes turns with footPrintCells during a move, so a move fills one list
        /// while the other still holds the previous footprint.
        /// </summary>
        private List<MapCell> swappedFootPrintCells;
        // the position that the component wants to change to.
        // argument passed into VerifyChange so we don't have to set the position property
        protected Vector2 proposedPosition;

        private GameMap gameMap;
        
        /// <summary>
        /// Reused by UpdateColor to build the colour before it is assigned to Attributes.Color.
        /// </summary>
        private Color tempColor;
        /// <summary>
        /// The delegates are created once, so adding and removing listeners always pass the same
        /// instance.
        /// </summary>
        private FloatChanged influenceChange;
        private VerifyWeightChange verifyWeightChange;
        /// <summary>
        /// True while a team-change sound wakeup is pending, so several team flips within the delay
        /// give only one sound.
        /// </summary>
        private bool teamChangeSound;
        private WakeUp teamChangeWakeup;

        public GameMapComponent()
        {
            footPrintCells = new List<MapCell>();
            footPrintCells.Capacity = 15;
            swappedFootPrintCells = new List<MapCell>();
            swappedFootPrintCells.Capacity = 15;
            gameMap = GameEnvironment.GetInstance().GameMap;
            tempColor = new Color(255, 255, 255, 255);
            influenceChange = new FloatChanged(InfluenceChange);
            verifyWeightChange = new VerifyWeightChange(VerifyWeightChange);
            teamChangeWakeup = new WakeUp(TeamChangeWakeup);
        }

        /// <summary>
        /// Sensor uses this as an index into a BitArray of IdFactory.MAX_ID_COUNT bits, so it must
        /// stay below that count.
        /// </summary>
        public int Id
        {
            get;
            set;
        }

        public override void Initialize(EngineComponentAttributes a)
        {
            base.Initialize(a);
            // Registering here means any later change to Influence calls InfluenceChange.
            GameMapComponentAttributes.Influence.AddListener(influenceChange);

            // Origin is half the size, so Position refers to the component's centre; Intersects
            // and IntersectsTwoCircles rely on this.
            Origin = new Vector2(Attributes.Size.X / 2, Attributes.Size.Y / 2);

            UpdateColor();
        }


        /// <summary>
        /// A value below zero means influence was pushed past zero toward the other side. Example:
        /// TEAM_A with influence 3 changing to -2 becomes TEAM_B with influence 2. A component on
        /// any other team is disposed instead.
        /// </summary>
        public virtual void InfluenceChange(float oldValue, float newValue)
        {
            if (newValue < 0)
            {
                GameAttribute<TeamId> teamId = GameMapComponentAttributes.TeamId;
                if (teamId.Value.Equals(TeamId.TEAM_A))
                {
                    teamId.Value = TeamId.TEAM_B;
                    // SetValueNoListeners stores the positive magnitude without calling
                    // InfluenceChange again.
                    GameMapComponentAttributes.Influence.SetValueNoListeners(newValue * -1);
                    // Flipping the sign reverses the spin direction in Update.
                    this.RotationConstant *= -1;
                    UpdateTextures();
                }
                else if (teamId.Value.Equals(TeamId.TEAM_B))
                {
                    teamId.Value = TeamId.TEAM_A;
                    GameMapComponentAttributes.Influence.SetValueNoListeners(newValue * -1);
                    this.RotationConstant *= -1;
                    UpdateTextures();
                }
                else
                {
                    Dispose();
                }
                
            }
            UpdateColor();
        }

        /// <summary>
        /// Runs when the sleep scheduled in UpdateTextures ends and picks the sound by comparing
        /// the team at that moment with the player's team. Clearing the flag allows the next flip
        /// to schedule another sound.
        /// </summary>
        public void TeamChangeWakeup() {
            if (Attributes.TeamId.Value.Equals(ScreenManager.Instance.StageAttributes.PlayerTeam))
            {
                ScreenManager.Instance.SoundManager.PlayTransitionToMyTeam();
            } else 
            {
                ScreenManager.Instance.SoundManager.PlayTransitionToOtherTeam();
            }
            teamChangeSound = false;
        }

        /// <summary>
        /// Only schedules a wakeup when none is pending; subclasses that override this should call
        /// it to keep the sound.
        /// </summary>
        protected virtual void UpdateTextures()
        {
            if (!teamChangeSound)
            {
                GameEnvironment.Instance.SleepManager.Sleep(50, teamChangeWakeup);
                teamChangeSound = true;
            }
        }

        /// <summary>
        /// Blends from the team's base colour toward 255 in proportion to influence over
        /// MaxInfluence. Example: TeamAColor.B = 55, influence 50 of 100 gives 55 + 200 * 0.5 =
        /// 155, so TEAM_A gets R=155, B=55 and TEAM_B gets R=55, B=155. Both teams take their base
        /// byte from TeamAColor.B. Other teams keep their colour.
        /// </summary>
        private void UpdateColor()
        {
            GameAttribute<TeamId> teamId = GameMapComponentAttributes.TeamId;
            float infValue = GameMapComponentAttributes.Influence.GetValue();
            float baseByte = StageAttributes.TeamAColor.B;
            float colorByteDiff = 255 - baseByte;
            float percentage = infValue / GameMapComponentAttributes.MaxInfluence;
            byte rgbComponent1 = (byte)(baseByte + (colorByteDiff * percentage));
            byte rgbComponent2 = (byte)baseByte;

            if (teamId.Value.Equals(TeamId.TEAM_A))
            {
                tempColor.R = rgbComponent1;
                tempColor.G = StageAttributes.TeamAColor.G;
                tempColor.B = rgbComponent2;
                Attributes.Color = tempColor;
            }
            else if (teamId.Value.Equals(TeamId.TEAM_B))
            {
                tempColor.R = rgbComponent2;
                tempColor.G = StageAttributes.TeamBColor.G;
                tempColor.B = rgbComponent1;
                Attributes.Color = tempColor;
            }
        }

        /// <summary>
        /// Casts the base Attributes; an InvalidCastException results if the attributes are of
        /// another type.
        /// </summary>
        public GameMapComponentAttributes GameMapComponentAttributes
        {
            get
            {
                return (GameMapComponentAttributes)Attributes;
            }
        }

        /// <summary>
        /// Unregisters from every cell and detaches the verify listener before clearing the list,
        /// then removes the component from the game environment under its team.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            for (int i = 0; i < footPrintCells.Count; i++)
            {
                MapCell mc = footPrintCells[i];
                mc.RemoveWeightChangeVerifyListener(verifyWeightChange);
                mc.RemoveComponent(this);
            }
            footPrintCells.Clear();
            gameEnvironment.Remove(this, GameMapComponentAttributes.TeamId, 1);
        }

        /// <summary>
        /// Returns the live list, not a copy; WorkEventTrackFinder reads it to ignore the
        /// component's own weight.
        /// </summary>
        public List<MapCell> FootPrintCells
        {
            get
            {
                return footPrintCells;
            }
        }

        /// <summary>
        /// Takes the component out of its old cells first so it never collides with itself, then
        /// fills the spare list with the cells covered at the new position. If every cell accepts,
        /// the old list becomes the spare. If one refuses, all changes are undone and false is
        /// returned.
        /// </summary>
        protected override bool VerifyPositionChange(Vector2 newValue)
        {
            // set proposed position for cell mates to refer to when doing their checks
            proposedPosition = newValue;
            int i;
            MapCell mc;
            for (i = 0; i < footPrintCells.Count; i++)
            {
                mc = footPrintCells[i];
                mc.RemoveWeightChangeVerifyListener(verifyWeightChange);
                mc.RemoveComponent(this);
            }
            List<MapCell> tempFootPrintCells = footPrintCells;
            footPrintCells = swappedFootPrintCells;
            footPrintCells.Clear();
            // Fills footPrintCells in place with the cells covered by the component at newValue.
            gameMap.GetCoveredCells(newValue, Attributes.Size, this.Origin, this.Overlap, footPrintCells);
            
            for (int j = 0; j < footPrintCells.Count; j++)
            {
                MapCell newMc = footPrintCells[j];
                if (newMc.AddComponent(this))
                {
                    newMc.AddWeightChangeVerifyListener(verifyWeightChange);
                }
                else
                {
                    // Drops the refusing cell and the ones after it, so only cells that accepted
                    // the component are undone.
                    footPrintCells.RemoveRange(j, footPrintCells.Count - j);
                    int k;
                    MapCell k_mapCell;
                    MapCell l_mapCell;
                    for (k = 0; k < footPrintCells.Count; k++)
                    {
                        k_mapCell = footPrintCells[k];
                        k_mapCell.RemoveWeightChangeVerifyListener(verifyWeightChange);
                        k_mapCell.RemoveComponent(this);
                    }
                    // Reset before re-adding so cell mates check against the position the
                    // component is actually at.
                    proposedPosition = Position;
                    
                    footPrintCells = tempFootPrintCells;
                    for (int l = 0; l < footPrintCells.Count; l++)
                    {
                        l_mapCell = footPrintCells[l];
                        if (l_mapCell.AddComponent(this))
                        {
                            l_mapCell.AddWeightChangeVerifyListener(verifyWeightChange);
                        }
                        else
                        {
                            // The old footprint held the component before this move; failing to
                            // restore it leaves the map inconsistent, so the method throws.
                            throw new InvalidProgramException();
                        }
                    }
                    return false;
                }
            }
            swappedFootPrintCells = tempFootPrintCells;
            return true;
        }

        /// <summary>
        /// Treats both objects as axis-aligned rectangles whose top-left corner is position minus
        /// origin. Touching edges do not count. Example: x from 0 with width 10 against x from 10
        /// gives 0 + 10 &lt;= 10, so the result is false.
        /// </summary>
        protected bool Intersects(Vector2 pos1, Vector2 size1, Vector2 origin1, Vector2 pos2, Vector2 size2, Vector2 origin2)
        {
            float px1 = pos1.X - origin1.X;
            float py1 = pos1.Y - origin1.Y;
            float px2 = pos2.X - origin2.X;
            float py2 = pos2.Y - origin2.Y;

            // full encapsulation
            if (px1 <= px2 && py1 <= py2 && (px1 + size1.X) >= (px2 + size2.X) && (py1 + size1.Y) >= (py2 + size2.Y))
            {
                return true;
            }

            // must be COMPLETELY outside the x - axis area of the other
            if (px1 >= (px2 + size2.X) ||
                      (px1 + size1.X) <= px2) return false;

            // also completely out side the y - axis area
            if (py1 >= (py2 + size2.Y) ||
                      (py1 + size1.Y) <= py2) return false;

            // all clear, there must be an intersection
            return true;
        }

        /// <summary>
        /// Uses Origin.X (half the width) as each radius and compares this Position with the
        /// other's proposedPosition. The test is strict, so radii 5 and 5 at distance 10 do not
        /// intersect.
        /// </summary>
        protected bool IntersectsTwoCircles(GameMapComponent gmc)
        {
            Vector2 pos2 = gmc.proposedPosition;
            float radius2 = gmc.Origin.X;

            float distance = (float)Math.Sqrt((Position.X - pos2.X) * (Position.X - pos2.X) + (Position.Y - pos2.Y) * (Position.Y - pos2.Y));
            if (distance < Origin.X + radius2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives CollisionIntoMe a chance to react before the other component's entry is refused.
        /// </summary>
        public bool VerifyWeightChange(GameMapComponent gmc)
        {
            bool ret = true;
            if (!IsAcceptableCellMate(gmc))
            {
                CollisionIntoMe(gmc);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Rotation advances by RotationConstant times the elapsed milliseconds times influence, so
        /// higher influence spins faster. It is then wrapped by a single add or subtract of one
        /// full turn.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            
            // ElapsedGameTime.Milliseconds is only the millisecond component of the elapsed time,
            // from 0 to 999.
            rotation += RotationConstant * gameTime.ElapsedGameTime.Milliseconds * GameMapComponentAttributes.Influence.GetValue();

            if (rotation < 0)
            {
                // Example: a rotation of -0.1 becomes 2π - 0.1.
                rotation = MathHelper.TwoPi + rotation;
            }
            else if (rotation > MathHelper.TwoPi)
            {
                rotation = rotation - MathHelper.TwoPi;
            }
            
        }

        /// <summary>
        /// Empty hook that subclasses override to react when another component is refused.
        /// </summary>
        public virtual void CollisionIntoMe(GameMapComponent gmc)
        {
        }

        /// <summary>
        /// The other component is the one moving, so its proposedPosition is tested against this
        /// component's current position and size.
        /// </summary>
        protected virtual bool IsAcceptableCellMate(GameMapComponent gmc)
        {
            Vector2 pos2 = gmc.proposedPosition;
            Vector2 size2 = gmc.Attributes.Size;

            Vector2 pos1 = this.Position;
            Vector2 size1 = this.Attributes.Size;

            return !(this.Intersects(pos1, size1, this.Origin, pos2, size2, gmc.Origin));
        }
    }
}

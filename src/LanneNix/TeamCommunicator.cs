/*
 * Keeps one team's shared picture of the battle. This covers its current order, which is pushed to
 * every registered listener when set, the allied and enemy barracks lists, a leader with guard
 * offsets around it, and a last-reported enemy position. Units ask GetOrderPosition where to go,
 * and the answer depends on the order and on how often the enemy position has been read since it
 * was last reported. Allied barracks get a team-change listener when the list is assigned, and a
 * barracks that changes side moves to the enemy list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LanneNix
{
    public class TeamCommunicator
    {
        private TeamId teamId;

        private TeamOrder teamOrder;

        private List<Barracks> enemyBarracks;

        private List<Barracks> alliBarracks;

        private GameMapComponent leader;

        private Vector2 latestEnemyPosition;
        private int latestEnemyCounter;

        
        private List<Vector2> barracksGuardOffsets;

        /// <summary>
        /// These offsets are relative to the leader's position. They are filled by
        /// CalculateLeaderOffsets and turned into map points by GetGuardPosition.
        /// </summary>
        private List<Vector2> leaderGuardOffsets;

        private List<Vector2> offsets;

        private List<int> openSlots;

        List<TeamOrderChange> teamOrderListeners;

        TeamAttributes teamAttributes;

        public TeamCommunicator(TeamId ti, TeamAttributes ta)
        {
            teamAttributes = ta;
            teamId = ti;
            latestEnemyPosition = Vector2.Zero;
            barracksGuardOffsets = new List<Vector2>();
            leaderGuardOffsets = new List<Vector2>();
            offsets = barracksGuardOffsets;
            openSlots = new List<int>();
            teamOrderListeners = new List<TeamOrderChange>();
            
        }

        public void AddTeamOrderListener(TeamOrderChange toc)
        {
            teamOrderListeners.Add(toc);
        }

        public void RemoveTeamOrderListener(TeamOrderChange toc)
        {
            teamOrderListeners.Remove(toc);
        }

        public List<Barracks> EnemyBarracks
        {
            get
            {
                return enemyBarracks;
            }
            set
            {
                enemyBarracks = value;
            }
        }

        /// <summary>
        /// Ignores the values passed in and moves the first allied barracks whose team no longer
        /// matches; only one barracks moves per call. EnemyBarracks must already be assigned, since
        /// the barracks is added to it.
        /// </summary>
        public void AlliBarracksChangedTeam(TeamId oldValue, TeamId newValue)
        {
            Barracks toMove = null;
            for (int i = 0; i < this.AlliBarracks.Count; i++)
            {
                Barracks b = this.AlliBarracks[i];
                if (!b.BarracksAttributes.TeamId.Value.Equals(teamId))
                {
                    toMove = b;
                    break;
                }
            }
            if (toMove != null)
            {
                this.alliBarracks.Remove(toMove);
                this.enemyBarracks.Add(toMove);
            }
        }

        public List<Barracks> AlliBarracks
        {
            get
            {
                return alliBarracks;
            }
            set
            {
                alliBarracks = value;
                // Each assignment subscribes every barracks in the new list to its own team-change
                // notification.
                foreach (Barracks b in AlliBarracks)
                {
                    b.BarracksAttributes.TeamId.AddObjectListener(new ObjectChanged<TeamId>(this.AlliBarracksChangedTeam));
                }
            }
        }

        public GameMapComponent Leader
        {
            get
            {
                return this.leader;
            }
            set
            {
                // Offsets are built only on the first assignment. That value must be non-null,
                // because CalculateLeaderOffsets reads the leader's size. Later leaders reuse the
                // same relative offsets.
                if (this.leader == null)
                {
                    this.leader = value;
                    CalculateLeaderOffsets();
                } 
                else
                {
                    this.leader = value;
                }
            }
        }

        public TeamOrder TeamOrder
        {
            get
            {
                return teamOrder;
            }
            set
            {
                teamOrder = value;
                // Every listener is called on each assignment, even when the order is unchanged.
                foreach (TeamOrderChange toc in teamOrderListeners)
                {
                    toc.Invoke(teamOrder);
                }
            }
        }

        public Vector2 LatestEnemyOrigin
        {
            get;
            set;
        }

        public Vector2 LatestEnemyPosition
        {
            get
            {
                
                // Each read counts. A reported position is returned only on the first read after
                // it is set, and Vector2.Zero means none. For set, read, read, the first read
                // gives the stored point. The second gives the first enemy barracks, recording its
                // origin in LatestEnemyOrigin, or a random map point when no enemy barracks
                // remain.
                latestEnemyCounter++;
                if (latestEnemyPosition.Equals(Vector2.Zero) ||
                    latestEnemyCounter > 1)
                {
                    if (this.EnemyBarracks.Count > 0)
                    {
                        LatestEnemyOrigin = this.EnemyBarracks.First().Origin;
                        return this.EnemyBarracks.First().Position;
                    }
                    else
                    {
                        return GameEnvironment.Instance.GameMap.GetRandomMapPosition();
                    }
                    
                }
                else
                {
                    return latestEnemyPosition;
                }
            }
            set
            {
                this.latestEnemyPosition = value;
                // Resetting the counter makes the next read return this position.
                latestEnemyCounter = 0;
            }
        }

        /// <summary>
        /// Sums the trainee capacity of allied barracks, leaving out barracks whose trainees are
        /// player-type components.
        /// </summary>
        private int GetNumberOfGrunts()
        {
            int count = 0;
            foreach (Barracks b in alliBarracks)
            {
                BarracksAttributes ba = b.BarracksAttributes;
                GameMapComponentAttributes gmca = ba.TraineeAttributes;
                GameMapComponentType type = gmca.Type.Value;
                if (!type.Equals(GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PLAYER))
                {
                    count += ba.MaxTraineeCount;
                }
            }
            return count;
        }

        public void CalculateLeaderOffsets()
        {
            int count = GetNumberOfGrunts();
            leaderGuardOffsets.Clear();
            float gmcSize = teamAttributes.BarracksAttributes.Value[0].TraineeAttributes.Size.X;

            // Rings are spaced three trainee widths apart. The left and top edges also step back
            // half a trainee width, while right and bottom start past the leader's own size. With
            // 32-pixel trainees, dist is 96, leftX and topY are -112, and rightX is the leader
            // width + 96.
            float dist = gmcSize * 3;
            float gridLocation = (teamAttributes.BarracksAttributes.Value[0].TraineeAttributes.Size.X) / 2;
            int onSide = count/4;
            float leftX = 0 - dist - gridLocation;
            float rightX = this.leader.GameMapComponentAttributes.Size.X + dist;

            float topY = 0 - dist - gridLocation;
            float bottomY = this.leader.GameMapComponentAttributes.Size.Y + dist;
            // Fills rings of 16 outward while at least 16 grunts remain, then puts the rest on one
            // last ring. For 40 grunts that is 16, then 16 with edges pushed out by dist, then 8.
            while (onSide >= 4)
            {
                CalculateLeaderOffsets(16, topY, bottomY, leftX, rightX);
                leftX -= dist;
                rightX += dist;
                topY -= dist;
                
                bottomY += dist;
                count -= 16;
                onSide = count / 4;
            }
            CalculateLeaderOffsets(count, topY, bottomY, leftX, rightX);
        }

        /// <summary>
        /// Spreads numberOfGrunts over the four sides. Each side gets n/4, and the leftover 1 to 3
        /// go to top, bottom and left in that order, never to right. Each side is centred on the
        /// leader in steps of pad, which is 1.5 trainee widths, and a lone slot sits at 0. For 10
        /// grunts with pad 48 and leader width 64, top gets 3 slots at x = 32 - 72 = -40, 8 and 56;
        /// bottom gets 3, left 2 and right 2.
        /// </summary>
        public void CalculateLeaderOffsets(int numberOfGrunts, float topY, float bottomY, float leftX, float rightX)
        {
            float gmcSize = teamAttributes.BarracksAttributes.Value[0].TraineeAttributes.Size.X;
            float pad = gmcSize + teamAttributes.BarracksAttributes.Value[0].TraineeAttributes.Size.X / 2;
            Vector2 leaderSize = this.leader.GameMapComponentAttributes.Size;

            int totalOnSide = numberOfGrunts / 4;
            int remainder = numberOfGrunts - (totalOnSide * 4);

            int xCount = totalOnSide;
            if (remainder > 0)
            {
                xCount++;
                remainder--;
            }

            float startX = 0;
            if (xCount > 1)
            {
                startX = (leaderSize.X / 2) - ((xCount * pad) / 2);
            }
            float y = topY;
            for (int i = 0; i < xCount; i++)
            {
                float x = startX + (i * pad);
                Vector2 offSet = new Vector2(x, y);
                this.leaderGuardOffsets.Add(offSet);
            }
            
            xCount = totalOnSide;
            if (remainder > 0)
            {
                xCount++;
                remainder--;
            }

            startX = 0;
            if (xCount > 1)
            {
                startX = (leaderSize.X / 2) - ((xCount * pad) / 2);
            }
            y = bottomY;
            for (int i = 0; i < xCount; i++)
            {
                float x = startX + (i * pad);
                Vector2 offSet = new Vector2(x, y);
                this.leaderGuardOffsets.Add(offSet);
            }

            xCount = totalOnSide;
            if (remainder > 0)
            {
                xCount++;
                remainder--;
            }
            startX = 0;
            if (xCount > 1)
            {
                startX = (leaderSize.Y / 2) - ((xCount * pad) / 2);
            }
            float x2 = leftX;
            for (int i = 0; i < xCount; i++)
            {
                // For the left and right columns, startX holds a y start centred on the leader's
                // height.
                y = startX + (i * pad);
                Vector2 offSet = new Vector2(x2, y);
                this.leaderGuardOffsets.Add(offSet);
            }

            xCount = totalOnSide;
            startX = 0;
            if (xCount > 1)
            {
                startX = (leaderSize.Y / 2) - ((xCount * pad) / 2);
            }
            x2 = rightX;
            for (int i = 0; i < xCount; i++)
            {
                y = startX + (i * pad);
                Vector2 offSet = new Vector2(x2, y);
                this.leaderGuardOffsets.Add(offSet);
            }
        }

        /// <summary>
        /// FIND_A_FIGHT reads LatestEnemyPosition, which itself advances the read counter.
        /// GUARD_BARRACKS uses the first allied barracks, and any other order uses the first enemy
        /// barracks; First throws when that list is empty.
        /// </summary>
        public Vector2 GetOrderPosition(EngineComponent ec)
        {
            if (teamOrder.Equals(TeamOrder.FIND_A_FIGHT))
            {
                return this.LatestEnemyPosition;
            }
            else if (teamOrder.Equals(TeamOrder.GUARD_BARRACKS))
            {
                return this.AlliBarracks.First().Position;
            }
            else
            {
                return this.EnemyBarracks.First().Position;
            }
        }

        /// <summary>
        /// Turns a leader-relative offset into a map point, clamped at zero on each axis; no upper
        /// bound is applied.
        /// </summary>
        private Vector2 GetGuardPosition(Vector2 offset)
        {
            Vector2 p = new Vector2();
            p.X = this.leader.Position.X + offset.X;
            p.Y = this.leader.Position.Y + offset.Y;
            if (p.X < 0)
            {
                p.X = 0;
            }
            if (p.Y < 0)
            {
                p.Y = 0;
            }
            return p;
        }

    }
}

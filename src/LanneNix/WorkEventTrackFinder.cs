/*
 * A low-priority work event that computes a path of pixel positions from a map component to a
 * destination. Execute calls GetTrack and then returns every pooled PathCandidate to the factory.
 * GetTrack moves an occupied destination to a nearby free cell, seeds candidates from the cells
 * next to the origin cell, and hands them to FindTrack. FindTrack keeps expanding the cheapest
 * candidate until the destination cell is reached. The result is built by following
 * PreviousPathCandidate links back from the destination, so the track runs from the destination
 * toward the origin. The visited and ignored-footprint bit arrays are static, so all instances
 * share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections;

namespace LanneNix
{
    public class WorkEventTrackFinder : WorkEvent
    {
        private const float MAX_DISTANCE = 500.0f;
        /// <summary>
        /// Allocated on the first GetTrack call with one bit per map cell, and cleared at the start
        /// of every search.
        /// </summary>
        private static BitArray visitedCells;
        /// <summary>
        /// Marks the cells the moving component already occupies, so CalculateWeight can subtract
        /// the component's own weight from them.
        /// </summary>
        private static BitArray ignoredFootPrints;

        private GameMap gameMap;
        private int objectWeight;
        /// <summary>
        /// Reused by CalculateWeight to hold the component size raised to at least one cell.
        /// </summary>
        private Vector2 newSize = new Vector2();

        private GameMapComponent gameMapComponent;
        private Vector2 destinationPosition;
        private List<Vector2> track;

        // the cells covered by the destination object
        private List<MapCell> footPrint;

        /// <summary>
        /// Scratch lists for IsCellOccuppied and GetUnoccuppiedPosition, kept to avoid allocating
        /// on each call.
        /// </summary>
        private List<MapCell> cells;
        private List<MapCell> sensedCells;
        private WorkEventSensorSweep sensorSweep;

        // high weight is bad, goes to the end of the list so first candidate is a good candidate
        // each candidate has a weight (int) and the previous candidate best candidate so far
        // the current candidate (PathCandidate)
        // the object's size, origin, and overlap (from the game map component)
        private List<PathCandidate> pathCandidates;

        /// <summary>
        /// The list returned as the track. It is reused, so each Execute overwrites the previous
        /// track's contents.
        /// </summary>
        private List<Vector2> trackPositions;

        /// <summary>
        /// A search node that holds a cell, the candidate it was reached from, and the summed
        /// weight that decides its place in the sorted list. OriginCell records the first step out
        /// of the origin cell.
        /// </summary>
        private class PathCandidate : IComparable<PathCandidate>
        {
            private MapCell originCell;
            private MapCell cell;
            private PathCandidate previousPathCandidate;
            private float weightSum;

            public PathCandidate()
            {
            }

            /// <summary>
            /// Pooled nodes are reused, so every field is reset before a node is handed out again.
            /// </summary>
            public void Initialize()
            {
                originCell = null;
                cell = null;
                previousPathCandidate = null;
                weightSum = 0;
            }

            public MapCell Cell
            {
                get
                {
                    return cell;
                }
                set
                {
                    cell = value;
                }
            }

            public PathCandidate PreviousPathCandidate
            {
                get
                {
                    return previousPathCandidate;
                }
                set
                {
                    previousPathCandidate = value;
                }
            }

            public MapCell OriginCell
            {
                get
                {
                    return originCell;
                }
                set
                {
                    originCell = value;
                }
            }

            public float WeightSum
            {
                get
                {
                    return weightSum;
                }
                set
                {
                    weightSum = value;
                }
            }

            /// <summary>
            /// Orders candidates by ascending WeightSum; equal sums compare as 0.
            /// </summary>
            public int CompareTo(PathCandidate pc)
            {
                if (this.weightSum < pc.weightSum)
                {
                    return -1;
                }
                else if (this.weightSum > pc.weightSum)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// A pool of candidates, filled with one node per map cell when the static Instance is
        /// first created. That requires GameEnvironment.Instance.GameMap to exist at that moment.
        /// Nodes handed out are tracked until FreeAllPathCandidates returns them to the free queue.
        /// </summary>
        private class PathCandidateFactory
        {
            public static PathCandidateFactory Instance = new PathCandidateFactory();

            private Queue<PathCandidate> freeCandidates;
            private Queue<PathCandidate> allocatedCandidates;

            private PathCandidateFactory()
            {
                if (freeCandidates == null)
                {
                    freeCandidates = new Queue<PathCandidate>();
                }
                if (allocatedCandidates == null)
                {
                    allocatedCandidates = new Queue<PathCandidate>();
                }
                int mapSize = GameEnvironment.Instance.GameMap.CellCountHeight * GameEnvironment.Instance.GameMap.CellCountWidth;
                for (int i = 0; i < mapSize; i++)
                {
                    freeCandidates.Enqueue(new PathCandidate());
                }
            }

            public PathCandidate NewPathCandidate()
            {
                PathCandidate p;
                // When the pool runs dry a new node is allocated; it still joins the allocated
                // queue and so enters the pool at the next free.
                if (freeCandidates.Count > 0)
                {
                    p = freeCandidates.Dequeue();
                    p.Initialize();
                    allocatedCandidates.Enqueue(p);
                }
                else {
                    p = new PathCandidate();
                    allocatedCandidates.Enqueue(p);
                }
                return p;
            }

            /// <summary>
            /// Returns every node handed out since the last call, including ones still referenced
            /// from pathCandidates; those must not be read afterwards.
            /// </summary>
            public void FreeAllPathCandidates()
            {
                while (allocatedCandidates.Count > 0)
                {
                    freeCandidates.Enqueue(allocatedCandidates.Dequeue());
                }
            }
        }

        public WorkEventTrackFinder()
        {
            // Requests for this event are queued at low priority.
            AddToWorkQueue = new AddToWorkQueue(Worker.AddLowPriorityRequest);
            sensorSweep = new WorkEventSensorSweep();
            footPrint = new List<MapCell>();

            cells = new List<MapCell>();
            cells.Capacity = 200;
            sensedCells = new List<MapCell>();
            sensedCells.Capacity = 200;

            pathCandidates = new List<PathCandidate>();
            pathCandidates.Capacity = 200;

            trackPositions = new List<Vector2>();
            // The capacity equals the number of map cells, the longest possible track.
            trackPositions.Capacity = GameEnvironment.Instance.GameMap.CellCountHeight * GameEnvironment.Instance.GameMap.CellCountWidth;
        }

        public GameMapComponent GameMapComponent
        {
            get {
                return gameMapComponent;
            }
            set {
                gameMapComponent = value;
            }
        }

        public Vector2 DestinationPosition
        {
            get
            {
                return destinationPosition;
            }
            set
            {
                destinationPosition = value;
            }
        }

        public Vector2 DestinationOrigin
        {
            get;
            set;
        }

        public List<Vector2> Track
        {
            get
            {
                return track;
            }
            set 
            {
                track = value;
            }
        }

        /// <summary>
        /// Freeing after GetTrack is fine because the track holds Vector2 values copied from cell
        /// centres, not candidates.
        /// </summary>
        public override void Execute()
        {
            track = GetTrack(gameMapComponent, destinationPosition);
            PathCandidateFactory.Instance.FreeAllPathCandidates();
        }

        /// <summary>
        /// Sums the weights of the cells the component would cover if centred on this cell, with
        /// its size raised to at least one cell in each axis. Cells in the component's own
        /// footprint count their weight minus the component's weight. Example: a cell of weight 3
        /// under a component of weight 1 adds 2.
        /// </summary>
        private float CalculateWeight(MapCell cell, Vector2 size, Vector2 origin, Vector2 overlap)
        {
            float weight = 0;
            footPrint.Clear();

            int cellWidth = gameMap.XPixelsPerCell;
            int cellHeight = gameMap.YPixelsPerCell;

            newSize.X = size.X;
            newSize.Y = size.Y;
            if (newSize.X < cellWidth)
            {
                newSize.X = cellWidth;
            }
            if (newSize.Y < cellHeight)
            {
                newSize.Y = cellHeight;
            }

            gameMap.GetCoveredCells(gameMap.GetCenterPixelPosition(cell), newSize, origin, overlap, footPrint);
            for (int i = 0; i < footPrint.Count; i++)
            {
                if (!ignoredFootPrints.Get(footPrint[i].Id))
                {
                    weight += footPrint[i].Weight;
                }
                else
                {
                    weight += (footPrint[i].Weight - objectWeight);
                }
            }

            return weight;
        }

        /// <summary>
        /// Occupied means the covered cells' total weight exceeds their count. Example: four cells
        /// weighing 1, 1, 1 and 2 total 5 &gt; 4, so the position is occupied.
        /// </summary>
        private bool IsCellOccuppied(GameMapComponent gmc, Vector2 destPos)
        {
            cells.Clear();
            gameMap.GetCoveredCells(destPos, gmc.GameMapComponentAttributes.Size, gmc.Origin, gmc.Overlap, cells);
            int weight = 0;
            foreach (MapCell mc in cells)
            {
                weight += mc.Weight;
            }
            if (weight <= cells.Count)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// If the destination is occupied, asks the map for cells around it using DestinationOrigin
        /// and a fixed overlap, then returns the pixel position of the first one that is not
        /// occupied. If none is free, the original destination is returned.
        /// </summary>
        private Vector2 GetUnoccuppiedPosition(GameMapComponent gmc, Vector2 destPos)
        {
            if (!IsCellOccuppied(gmc, destPos))
            {
                return destPos;
            }

            // find an empty cell next to the destination cell and path to that
            Vector2 retPos = destPos;
            sensedCells.Clear();
            GameEnvironment.GetInstance().GameMap.GetCoveredCells(destPos, gmc.GameMapComponentAttributes.Size, DestinationOrigin, (Vector2.One * -2.5f), sensedCells);
            foreach (MapCell mc in sensedCells)
            {
                destPos = gameMap.GetPixelPosition(mc);
                if (!IsCellOccuppied(gmc, destPos))
                {
                    retPos = destPos;
                    break;
                }
            }
            return retPos;
        }

        /// <summary>
        /// Both bit arrays are cleared on each call, so a search never sees marks from an earlier
        /// one.
        /// </summary>
        private List<Vector2> GetTrack(GameMapComponent gameMapComponent, Vector2 destPos)
        {
            gameMap = GameEnvironment.GetInstance().GameMap;
            if (visitedCells == null)
            {
                visitedCells = new BitArray(gameMap.CellCountHeight * gameMap.CellCountWidth);
            }
            visitedCells.SetAll(false);
            if (ignoredFootPrints == null)
            {
                ignoredFootPrints = new BitArray(gameMap.CellCountHeight * gameMap.CellCountWidth);
            }
            ignoredFootPrints.SetAll(false);

            //check if position is unoccupied, if it's occupied find a neighboring unoccupied position.
            destPos = GetUnoccuppiedPosition(gameMapComponent, destPos);

            MapCell originCell = gameMap.GetCell(gameMapComponent.Position);
            MapCell destCell = gameMap.GetCell(destPos);
            // When both points are in one cell, no search runs and a new two-element list
            // [destination, current position] is returned.
            if (originCell.Equals(destCell))
            {
                List<Vector2> retVal = new List<Vector2>();
                retVal.Add(destPos);
                retVal.Add(gameMapComponent.Position);
                return retVal;
            }

            objectWeight = gameMapComponent.GameMapComponentAttributes.Weight;

            // Marks the component's current cells so its own weight is not treated as an obstacle.
            foreach (MapCell mc in gameMapComponent.FootPrintCells)
            {
                if (!ignoredFootPrints.Get(mc.Id))
                {
                    ignoredFootPrints.Set(mc.Id, true); //object components weight is not included
                }
            }

            // Marking the origin visited keeps expansion from ever stepping back into it.
            visitedCells.Set(originCell.Id, true);

            pathCandidates.Clear();
            List<MapCell> cells = originCell.AdjacentCells;
            // Seeds weigh only their covered cells, without the distance term that
            // AddAdjacentCells adds. Each seed is its own OriginCell and has no previous
            // candidate, so walking back stops at the first step out of the origin.
            for (int i = 0; i < cells.Count; i++)
            {
                PathCandidate pc = PathCandidateFactory.Instance.NewPathCandidate();
                MapCell cell = cells[i];
                pc.OriginCell = cell;
                pc.WeightSum = CalculateWeight(cell, gameMapComponent.GameMapComponentAttributes.Size, 
                    gameMapComponent.Origin, gameMapComponent.Overlap);
                pc.Cell = cell;
                pc.PreviousPathCandidate = null;

                if (!visitedCells.Get(cell.Id))
                {
                    visitedCells.Set(cell.Id, true);
                }
                pathCandidates.Add(pc);
                
            }

            // Sorted ascending so index 0 is the cheapest candidate, the order AddToSortedList
            // relies on.
            pathCandidates.Sort();

            return FindTrack(gameMapComponent.GameMapComponentAttributes.Size, gameMapComponent.Origin, gameMapComponent.Overlap, destCell, pathCandidates);
           
        }

        /// <summary>
        /// Each round scans all candidates for the destination cell; if it is not found, the
        /// cheapest candidate at index 0 is expanded and then index 0 is removed. The method
        /// returns null when candidates run out before the destination is reached.
        /// </summary>
        private List<Vector2> FindTrack(Vector2 size, Vector2 origin, Vector2 overlap, MapCell destinationCell, List<PathCandidate> pathCandidates)
        {
            List<Vector2> retList = null;

            // keep going while there are candidates
            while (pathCandidates.Count > 0)
            {
                for (int i = 0; i < pathCandidates.Count; i++)
                {
                    if (pathCandidates[i].Cell.Equals(destinationCell))
                    {
                        trackPositions.Clear();
                        for (PathCandidate pathCandidate = pathCandidates[i]; pathCandidate != null; pathCandidate = pathCandidate.PreviousPathCandidate)
                        {
                            trackPositions.Add(gameMap.GetCenterPixelPosition(pathCandidate.Cell));
                        }
                        // Returns the shared trackPositions list, destination first and ending at
                        // a cell next to the origin cell.
                        return trackPositions;
                    }
                }

                PathCandidate p = pathCandidates[0];
                AddAdjacentCells(p, size, origin, overlap, destinationCell, pathCandidates);
                pathCandidates.RemoveAt(0); // remove the parent since its no longer needed
            }

            return retList;
        }

        /// <summary>
        /// Each unvisited neighbour is marked visited when it is queued, so a cell enters the list
        /// at most once, through the first parent that reaches it. Its weight is its covered-cell
        /// weight plus the parent's sum plus the straight-line pixel distance from its centre to
        /// the destination's centre. Example: parent 10, cell weight 1 and distance 32 give 43.
        /// </summary>
        private void AddAdjacentCells(PathCandidate parentPathCandidate, Vector2 size, Vector2 origin, Vector2 overlap, MapCell destinationCell, List<PathCandidate> pathCandidates)
        {
            List<MapCell> adjacentCells = parentPathCandidate.Cell.AdjacentCells;
            for (int i = 0; i < adjacentCells.Count; i++)
            {
                MapCell mc = adjacentCells[i];
                if (!visitedCells.Get(mc.Id))
                {
                    visitedCells.Set(mc.Id, true);
                    PathCandidate pc = PathCandidateFactory.Instance.NewPathCandidate();
                    pc.OriginCell = parentPathCandidate.OriginCell;
                    pc.Cell = mc;
                    pc.PreviousPathCandidate = parentPathCandidate;
                    pc.WeightSum = CalculateWeight(mc, size, origin, overlap) + parentPathCandidate.WeightSum;
                    Vector2 destPos = gameMap.GetCenterPixelPosition(destinationCell);
                    Vector2 cellPos = gameMap.GetCenterPixelPosition(pc.Cell);
                    float proximity = (float)Math.Sqrt(Math.Pow(destPos.X - cellPos.X, 2) + Math.Pow(destPos.Y - cellPos.Y, 2));
                    pc.WeightSum += proximity;
                    AddToSortedList(pc, pathCandidates);
                }               
            }
        }

        /// <summary>
        /// Binary search for the insertion point that keeps the list ascending; a candidate whose
        /// sum equals one it lands on is inserted at that index. The list is never empty here
        /// because the parent being expanded is still in it. Example: inserting 6 into [2, 5, 9]
        /// gives index 1, then low=2=high; 6 is not greater than 9, so it goes in at 2, giving [2,
        /// 5, 6, 9].
        /// </summary>
        private void AddToSortedList(PathCandidate pc, List<PathCandidate> pathCandidates)
        {
            bool added = false;

            int low = 0;
            int high = pathCandidates.Count - 1;
            int index = 0;
            while (!added)
            {
                index = (low + high) / 2;
                int result = pc.CompareTo(pathCandidates[index]);
                if (result > 0)
                {
                    low = index + 1;
                }
                else if (result < 0)
                {
                    high = index - 1;
                }
                else if (result == 0)
                {
                    added = true;
                }
                if (low == high)
                {
                    index = pc.CompareTo(pathCandidates[low]) > 0 ? low + 1 : low;
                    added = true;
                }
                else if (low > high)
                {
                    index = low;
                    added = true;
                }
            }
            pathCandidates.Insert(index, pc);
        }

        /// <summary>
        /// Returns the point at the given distance from point1 along the line toward point2; a
        /// distance larger than their separation goes past point2. When both points are equal,
        /// point2 is returned.
        /// </summary>
        private Vector2 FindNewPosition(Vector2 point1, Vector2 point2, float distance)
        {
            float dist = (float)Math.Sqrt((point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y));
            if (dist == 0)
            {
                return point2;
            }

            float r = distance / dist;
            float newX = point1.X + r * (point2.X - point1.X);
            float newY = point1.Y + r * (point2.Y - point1.Y);
            return new Vector2()
            {
                X = newX,
                Y = newY
            };
        }
    }
}

/*
 * Divides a pixel map into a grid of MapCell objects and converts between pixel positions and
 * cells. The constructor builds the cells column by column and records each cell's column and row
 * in a lookup table. It then links every cell to its orthogonal neighbours. Cell-to-pixel
 * conversions go through that table, while pixel-to-cell conversions divide by the cell size and
 * clamp to the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Collections;

/*
 * game map is a grid of cells
 */
namespace LanneNix
{
    public class GameMap
    {
        private int cellCountWidth;
        private int cellCountHeight;
        private int xPixelsPerCell;
        private int yPixelsPerCell;
        /// <summary>
        /// Jagged array indexed [column][row], holding cellCountWidth columns of cellCountHeight
        /// cells each.
        /// </summary>
        private MapCell[][] cell;
        /// <summary>
        /// Maps each MapCell, by reference since MapCell keeps default equality, to a Vector2 with
        /// its column in X and its row in Y.
        /// </summary>
        private Hashtable cellIndices;
        private Random random = new Random();

        public int CellCountWidth
        {
            get { return cellCountWidth; }
            set { cellCountWidth = value; }
        }

        public int CellCountHeight
        {
            get { return cellCountHeight; }
            set { cellCountHeight = value; }
        }

        public int XPixelsPerCell
        {
            get { return xPixelsPerCell; }
            set { xPixelsPerCell = value; }
        }

        public int YPixelsPerCell
        {
            get { return yPixelsPerCell; }
            set { yPixelsPerCell = value; }
        }

        public Vector2 GetRandomMapPosition()
        {
            // NextDouble is in [0,1), so each coordinate lies in [0, cells × pixels per cell),
            // which can fall short of the pixel size given to the constructor.
            return new Vector2((float)random.NextDouble() * XPixelsPerCell * CellCountWidth, (float)random.NextDouble() * YPixelsPerCell * CellCountHeight);
        }

        public GameMap(int mapPixelWidth, int mapPixelHeight, 
            int cellCountWidth, int cellCountHeight)
        {
            this.cellCountWidth = cellCountWidth;
            this.cellCountHeight = cellCountHeight;
            // Integer division drops the remainder: an 800-pixel width split into 30 cells gives
            // 26 pixels per cell, covering 780 pixels, and a zero cell count throws
            // DivideByZeroException.
            this.xPixelsPerCell = mapPixelWidth / cellCountWidth;
            this.yPixelsPerCell = mapPixelHeight / cellCountHeight;

            this.cellIndices = new Hashtable();

            this.cell = new MapCell[cellCountWidth][];
            for (int i = 0; i < cellCountWidth; i++)
            {
                this.cell[i] = new MapCell[cellCountHeight];
                for (int j = 0; j < cellCountHeight; j++)
                {
                    this.cell[i][j] = new MapCell();
                    // With 10 rows, cell (2,3) gets id 2 × 10 + 3 = 23, so ids are unique from 0
                    // to width × height − 1.
                    this.cell[i][j].Id = i * cellCountHeight + j;
                    Vector2 v = new Vector2(i, j);
                    cellIndices.Add(cell[i][j], v);
                }
            }

            for (int i = 0; i < cellCountWidth; i++)
            {
                for (int j = 0; j < cellCountHeight; j++)
                {
                    MapCell mc = cell[i][j];
                    List<MapCell> adjacentCells = new List<MapCell>();

                    // Neighbours are added in the order next row, next column, previous row,
                    // previous column, and any that fall off the grid are skipped, so corners get
                    // two, edges three and inner cells four.
                    if (j + 1 < cellCountHeight)
                    {
                        adjacentCells.Add(cell[i][j + 1]);
                    }

                    if (i + 1 < cellCountWidth)
                    {
                        adjacentCells.Add(cell[i + 1][j]);
                    }

                    if (j - 1 >= 0)
                    {
                        adjacentCells.Add(cell[i][j - 1]);
                    }

                    if (i - 1 >= 0)
                    {
                        adjacentCells.Add(cell[i - 1][j]);
                    }

                    mc.AdjacentCells = adjacentCells;
                }
            }
        }

        public Vector2 GetPixelPosition(MapCell cell)
        {
            // A cell not created by this map is absent from the table, and unboxing the null that
            // comes back throws NullReferenceException.
            Vector2 cellPos = (Vector2)(cellIndices[cell]);

            float x = cellPos.X * xPixelsPerCell;
            float y = cellPos.Y * yPixelsPerCell;
            return new Vector2(x, y);
        }

        public Vector2 GetCenterPixelPosition(MapCell cell)
        {
            Vector2 v = GetPixelPosition(cell);
            v.X = v.X + xPixelsPerCell / 2;
            v.Y = v.Y + yPixelsPerCell / 2;
            return v;
        }

        public MapCell GetCell(Vector2 pixelPosition)
        {
            // The cast truncates toward zero and GetCell(int,int) then clamps, so any position
            // outside the map resolves to the nearest border cell.
            int i = (int)(pixelPosition.X / xPixelsPerCell);
            int j = (int)(pixelPosition.Y / yPixelsPerCell);
            return GetCell(i, j);
        }

        public MapCell GetCell(int column, int row)
        {
            if (column < 0)
            {
                column = 0;
            }
            if (column >= cellCountWidth)
            {
                column = cellCountWidth - 1;
            }
            if (row < 0)
            {
                row = 0;
            }
            if (row >= cellCountHeight)
            {
                row = cellCountHeight - 1;
            }
            return cell[column][row];
        }

        /*
         * position = center position of object
         * size = dimensions of object
         * origin = vector from upper-left corner of object to position
         * overlap = scalar representing how much the cells covered need to overlap the object
         * cells = a list to which we add cells
         */
        public void GetCoveredCells(Vector2 position, Vector2 size, Vector2 origin, Vector2 overlap, List<MapCell> cells)
        {
            // With 26-pixel cells, position (100,100), origin (20,20), size (40,40) and overlap
            // (0.25,0.25) give x_ul 80, x_br 110 and x_ul_check 90, so columns 3 through 4 are
            // covered.
            float x_ul = position.X - origin.X;
            float y_ul = position.Y - origin.Y;

            // bottom-right corner of map component
            float x_br = x_ul + size.X - size.X * overlap.X;
            float y_br = y_ul + size.Y - size.Y * overlap.Y;

            // upper-left corner of map component
            float x_ul_check = x_ul + size.X * overlap.X;
            float y_ul_check = y_ul + size.Y * overlap.Y;

            // cell index corresponding to the pixels above at the game map
            int br_cell_x = (int)(x_br / xPixelsPerCell);
            int br_cell_y = (int)(y_br / yPixelsPerCell);

            int ul_cell_x = (int)(x_ul_check / xPixelsPerCell);
            int ul_cell_y = (int)(y_ul_check / yPixelsPerCell);

            // Only the low indices are clamped to zero and only the high ones to the last cell, so
            // when overlap shrinks the rectangle to nothing, ul ends past br and the loops add
            // nothing.
            if (ul_cell_x < 0)
            {
                ul_cell_x = 0;
            }

            if (br_cell_x >= cellCountWidth)
            {
                br_cell_x = cellCountWidth - 1;
            }

            if (ul_cell_y < 0)
            {
                ul_cell_y = 0;
            }

            if (br_cell_y >= cellCountHeight)
            {
                br_cell_y = cellCountHeight - 1;
            }

            // Cells are appended to the caller's list without clearing it, so repeated calls
            // accumulate.
            for (int i = ul_cell_x; i <= br_cell_x; i++)
            {
                for (int j = ul_cell_y; j <= br_cell_y; j++)
                {
                    MapCell mc = cell[i][j];
                    cells.Add(mc);
                }
            }
        }
    }
}

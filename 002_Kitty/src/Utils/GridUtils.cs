using System.Collections.Generic;
using Kitty.GameStates.World;
using UnityEngine;
using Core;

namespace Kitty.Utils
{
	/// <summary>
	/// Some helper methods for IGrid implementations and their ICells.
	/// </summary>
	public class GridUtils
	{



		/// <summary>
		/// Helper method to check if a Rect bounds is within the imaginary 'bounds' of a grid.
		/// </summary>
		/// <param name="grid">The grid instance</param>
		/// <param name="bounds">The Rect bounds</param>
		/// <returns></returns>
		public static bool IsGridSpaceBoundsEncasedByGrid(IGrid grid, Rect bounds)
		{
			if (grid == null)
			{
				return false;
			}

			// Bounds touching the far edge still count as inside, e.g. x 2 plus width 3 on a grid
			// of width 5.
			return bounds.x >= 0
				&& bounds.y >= 0
					&& bounds.x + bounds.width <= grid.Width 
					&& bounds.y + bounds.height <= grid.Height;
		}

		/// <summary>
		/// Returns the computed cell index of a grid-space coordinate
		/// </summary>
		/// <param name="grid">The grid instance</param>
		/// <param name="x">The x coordinate of the cell or point on a grid</param>
		/// <param name="y">The y coordinate of the cell or point on a grid</param>
		/// <returns></returns>
		public static int GetCellIndex(IGrid grid, float x, float y)
		{
			if (grid == null)
			{
				return -1;
			}
			
			if (!IsCoordInGrid(grid, x, y))
			{
				return -1;
			}

			// The coordinates are truncated and laid out row by row, e.g. (3, 2) on a width-10
			// grid gives 23; orientation is not applied here.
			return (int)x + (int)y * grid.Width;
		}
		
		/// <summary>
		/// Helper method to get all the cells which immediate surround the grid space bounds
		/// (i.e. do not enter the bounds itself).
		/// </summary>
		/// <param name="grid">The grid instance</param>
		/// <param name="bounds">The Rect bounds</param>
		/// <returns></returns>
		public static List<ICell> GetCellsNeighbouringGridSpaceBounds(IGrid grid, Rect bounds)
		{
			List<ICell> ret = new List<ICell>();
			
			for (int y = (int)bounds.yMin; y < (int)bounds.yMax; ++y)
			{
				for (int x = (int)bounds.xMin; x < (int)bounds.xMax; ++x)
				{
					if (!IsCoordInGrid(grid, x, y))
					{
						continue;
					}

					ICell cell;

					// These equality tests compare an int with a float edge, so a bounds with
					// fractional edges matches no side and adds no neighbours there.
					if (x == bounds.xMin)
					{
						cell = GetCellAtCoords(grid, x - 1, y);
						if (cell != null)
						{
							ret.Add(cell);
						}
					}
					
					if (x == bounds.xMax - 1)
					{
						cell = GetCellAtCoords(grid, x + 1, y);
						if (cell != null)
						{
							ret.Add(cell);
						}
					}
					
					if (y == bounds.yMin)
					{
						cell = GetCellAtCoords(grid, x, y - 1);
						if (cell != null)
						{
							ret.Add(cell);
						}
					}
					
					if (y == bounds.yMax - 1)
					{
						cell = GetCellAtCoords(grid, x, y + 1);
						if (cell != null)
						{
							ret.Add(cell);
						}
					}
					
					if (x == bounds.xMin && y == bounds.yMin)
					{
						cell = GetCellAtCoords(grid, x - 1, y - 1);
						if (cell != null)
						{
							ret.Add(cell);
						}
					}
					
					if (x== bounds.xMin && y == bounds.yMax - 1)
					{
						cell = GetCellAtCoords(grid, x - 1, y + 1);
						if (cell != null)
						{
							ret.Add(cell);
						}
					}
					
					if (x == bounds.xMax - 1 && y == bounds.yMin)
					{
						cell = GetCellAtCoords(grid, x + 1, y - 1);
						if (cell != null)
						{
							ret.Add(cell);
						}
					}
					
					if (x == bounds.xMax - 1 && y == bounds.yMax - 1)
					{
						cell = GetCellAtCoords(grid, x + 1, y + 1);
						if (cell != null)
						{
							ret.Add(cell);
						}
					}
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Gets a cell at a specified index.
		/// </summary>
		/// <param name="grid">The grid instance</param>
		/// <param name="index">The cell index</param>
		/// <returns>ICell at the specified index, or <code>null</code> if the index is out of bounds</returns>
		public static ICell GetCellAtIndex(IGrid grid, int index)
		{
			if (grid == null)
			{
				return null;
			}

			// Descends through the instance chain and gets the proper orientation cell index if it is overridden
			index = grid.GetOrientedCellIndex(index);
			
			if (grid == null || !IsIndexInGrid(grid, index))
			{
				return null;
			}

			return grid.Cells[index];
		}
		
		/// <summary>
		/// Gets a cell from a coordinate pair.
		/// </summary>
		/// <param name="grid">The grid instance</param>
		/// <param name="x">An integer representing the cell's x-coordinate</param>
		/// <param name="y">An integer representing the cell's y-coordinate</param>
		/// <returns>ICell at the specified x- and y-coordinate, or <code>null</code> if the coordinates are out of bounds</returns>
		public static ICell GetCellAtCoords(IGrid grid, int x, int y)
		{
			if (grid == null || !IsCoordInGrid(grid, x, y))
			{
				return null;
			}
			
			return GetCellAtIndex(grid, MathUtils.IndexFromCoords(x, y, grid.Width));
		}
		
		/// <summary>
		/// Helper method to get all the cells contained in a Rect bounds.
		/// </summary>
		/// <param name="grid">The grid instance</param>
		/// <param name="bounds">The Rect bounds</param>
		/// <returns></returns>
		public static List<ICell> GetCellsInGridSpaceBounds(IGrid grid, Rect bounds)
		{
			if (grid == null)
			{
				return null;
			}
			else
			{
				List<ICell> ret = new List<ICell>();
				
				int cellIndex = -1;
				// Cells are collected column by column; the index is remapped for orientation with
				// no range check after the remap.
				for (float x = bounds.xMin; x < bounds.xMax; ++x)
				{
					for (float y = bounds.yMin; y < bounds.yMax; ++y)
					{
						if (!IsCoordInGrid(grid, x, y))
						{
							continue;
						}
						
						cellIndex = MathUtils.IndexFromCoords((int)x, (int)y, grid.Width);
						cellIndex = grid.GetOrientedCellIndex(cellIndex);
						
						ret.Add(grid.Cells[cellIndex]);
					}
				}
				
				return ret;
			}
		}
		
		/// <summary>
		/// Helper method to check if a grid-space coordinate is within the imaginary 'bounds' of a grid.
		/// </summary>
		/// <param name="grid">The grid instance</param>
		/// <param name="x">The x coordinate of the cell or point on a grid</param>
		/// <param name="y">The y coordinate of the cell or point on a grid</param>
		/// <returns></returns>
		public static bool IsCoordInGrid(IGrid grid, float x, float y)
		{
			if (grid == null)
			{
				return false;
			}

			return x >= 0 && y >= 0 && x < grid.Width && y < grid.Height;
		}
		
		/// <summary>
		/// Checks if an index is within the range of the grid.
		/// </summary>
		/// <param name="grid">The grid instance</param>
		/// <param name="index">An integer representing the cell's index</param>
		/// <returns><code>true</code> if the index is valid, otherwise <code>false</code></returns>
		public static bool IsIndexInGrid(IGrid grid, int index)
		{
			if (grid == null)
			{
				return false;
			}
			
			return index >= 0 && index < grid.Cells.Count;
		}

		/// <summary>
		/// Yields the start cell, then walks a square spiral outward with step lengths 1, 1, 2, 2,
		/// 3, 3 and so on, going right, down, left, up. Only in-grid cells are yielded. It stops
		/// after a full lap that finds no in-grid cell.
		/// </summary>
		public static IEnumerable<int> SpiralAnchorIndices(IGrid grid, int startingIndex)
		{			
			int moveX = startingIndex % grid.Width;
			int moveY = startingIndex / grid.Width;
			
			if(IsCoordInGrid(grid, moveX, moveY))
			{
				yield return MathUtils.IndexFromCoords(moveX, moveY, grid.Width);
			}
			
			int currentStepSize = 1;
			bool stillValid = true;
			while(stillValid)
			{
				stillValid = false;
				
				// Step right 'currentStepSize' times, then step 'currentStepSize' times down
				for (int i = 0; i < currentStepSize; ++i)
				{
					if (IsCoordInGrid(grid, ++moveX, moveY))
					{
						stillValid = true;
						yield return MathUtils.IndexFromCoords(moveX, moveY, grid.Width);
					}
				}
				
				for (int i = 0; i < currentStepSize; ++i)
				{
					if(IsCoordInGrid(grid, moveX, ++moveY))
					{
						stillValid = true;
						yield return MathUtils.IndexFromCoords(moveX, moveY, grid.Width);
					}
				}
				
				// Increment the step size
				++currentStepSize;
				
				// Step left 'currentStepSize' times, then step 'currentStepSize' times up
				for (int i = 0; i < currentStepSize; ++i)
				{
					if(IsCoordInGrid(grid, --moveX, moveY))
					{
						stillValid = true;
						yield return MathUtils.IndexFromCoords(moveX, moveY, grid.Width);
					}
				}
				
				for (int i = 0; i < currentStepSize; ++i)
				{
					if(IsCoordInGrid(grid, moveX, --moveY))
					{
						stillValid = true;
						yield return MathUtils.IndexFromCoords(moveX, moveY, grid.Width);
					}
				}
				
				// Increment the step size
				++currentStepSize;
			}		
		}
	}
}

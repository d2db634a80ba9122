using System.Collections.Generic;

namespace Kitty.GameStates.World
{
	/// <summary>
	/// A grid of Width × Height cells, stored row by row.
	/// </summary>
	public interface IGrid
	{
		int Width { get; }
		int Height { get; }
		IList<ICell> Cells { get; }

		/// <summary>The stored index of a row-major index, for a grid that is turned.</summary>
		int GetOrientedCellIndex(int index);
	}

	public interface ICell
	{
	}
}

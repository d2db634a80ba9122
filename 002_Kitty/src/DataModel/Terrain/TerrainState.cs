/*
 * Terrain lock states and [Flags] neighbor directions, one bit each, running counterclockwise from
 * East to Southeast.
 */
using System;

namespace Kitty.DataModel.Terrain
{

    public enum TerrainState
    {
        Unlocked,
        Unlockable,
        FullyLocked
    }

    [Flags]
    public enum NeighborFlags
    {
        None = 0,
        East = 1 << 0,
        Northeast = 1 << 1,
        North = 1 << 2,
        Northwest = 1 << 3,
        West = 1 << 4,
        Southwest = 1 << 5,
        South = 1 << 6,
        Southeast = 1 << 7,
        /// <summary>
        /// All sets bits 0 through 7, value 255; None is 0.
        /// </summary>
        All = East | Northeast | North | Northwest | West | Southwest | South | Southeast
    }

}

/*
 * Bit values 1 and 2 let Internet and GameServer combine to 3.
 */
using UnityEngine;

namespace Kitty.Connection
{
    public enum ConnectionStatus
    {
        None = 0,
        Internet = 1 << 0,
        GameServer = 1 << 1,
    }
}

/*
 * Contract for types that raise ModelChanged, carrying no data beyond EventArgs.
 */
using System;

namespace Kitty.DataModel
{
    public interface IModelChangeable
    {
        event EventHandler ModelChanged;
    }
}

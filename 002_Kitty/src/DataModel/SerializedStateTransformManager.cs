/*
 * Declares IContext, with Apply and an Applied event, and IDeltaContext, which adds a long
 * DeltaValue.
 */
using System;
using UnityEngine;

namespace Kitty.DataModel
{
    public interface IContext
    {
        void Apply();
        event EventHandler Applied;
    }

    public interface IDeltaContext : IContext { long DeltaValue {get;} }
}

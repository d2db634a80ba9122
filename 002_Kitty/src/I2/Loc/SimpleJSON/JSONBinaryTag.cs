/*
 * Tags are numbered 1 to 7 to mark value kinds; no tag uses 0.
 */
using System;
using UnityEngine;


namespace I2.Loc.SimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}

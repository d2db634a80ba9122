/*
 * Three small enums, for save mode, paint mode and selection mode.
 */
using UnityEngine;
using System;


namespace Melsavan.VertexPainter
{
    #region Enum Types
    public enum SaveMode { Instance, Asset  };
    public enum PaintMode { Brush, Bucket };
    public enum SelectionMode { All, Selected };
    #endregion
}

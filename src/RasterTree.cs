using RimeLib.Frostbite.Core;
using RimeLib.IO;
using static RimeLib.Terrain.Frostbite3.TerrainStreamingTree;

namespace RimeLib.Terrain.Frostbite3;

/// <summary>
/// Represents a raster tree of a terrain streaming tree.
/// </summary>
public abstract class RasterTree : IFbSerializable
{
    /// <summary>
    /// The type byte that precedes each raster tree in a stream.
    /// </summary>
    public enum RasterTreeTypes : byte
    {
        Heightfield = 0,
        TerrainMaterial = 1,
        DestructionDepth = 2,
        End = 0xFF
    }

    #region Public Methods

    /// <summary>
    /// Reads the tree's nodes.
    /// </summary>
    public virtual void Deserialize(RimeReader p_Reader)
    {
        uint _FirstFreeNodeIndex = 1U;
        LoadNodes(p_Reader, 0U, ref _FirstFreeNodeIndex, new QuadtreeNodeId());
    }

    #endregion
}

/*
 * Reads a heightfield tree's settings from a binary stream in a fixed field order. It derives a
 * height scale and two stack sizes from those settings, then passes the same reader to
 * TerrainStreamingTree.LoadNodes to consume the quadtree node records. Each field is located only
 * by its position, so the reads must keep this sequence.
 */
using RimeLib.IO;
using static RimeLib.Terrain.Frostbite3.TerrainStreamingTree;

namespace RimeLib.Terrain.Frostbite3;

/// <summary>
/// Represents a heightfield tree.
/// </summary>
/// <remarks>
/// Inherits directly from <see cref="HeightfieldTreeBase"/>.
/// </remarks>
public partial class HeightfieldTree : HeightfieldTreeBase
{
    #region Public Methods

    /// <inheritdoc />
    public override void Deserialize(RimeReader p_Reader)
    {
        NodeSamplesPerSide = p_Reader.ReadUInt32();

        ResourceAtlasSampleCountX = p_Reader.ReadUInt32();
        ResourceAtlasSampleCountY = p_Reader.ReadUInt32();
        // Stored as an exponent, so a value of 3 gives a factor of 8.
        ResourceBlurrinessFactor = 1U << p_Reader.ReadInt32();

        WorldSizeY = p_Reader.ReadSingle();
        // Height per step of the full 16-bit range, so 65535 steps span WorldSizeY.
        WorldScaleY = WorldSizeY / ushort.MaxValue;

        _ = p_Reader.ReadSingle();
        _ = p_Reader.ReadSingle();

        Ps3RsxHeightfieldEnable = p_Reader.ReadBool();
        Ps3RsxHeightfieldCacheFraction = p_Reader.ReadSingle();

        MinMaxStackDepth = p_Reader.ReadUInt32();
        OccluderGridStackDepth = p_Reader.ReadUInt32();

        DensityMapNodeSamplesPerSide = p_Reader.ReadUInt32();
        DensityMapBorderWidth = p_Reader.ReadUInt32();
        DensityMapNodeSamplesPerSidePot = p_Reader.ReadUInt32();
        DensityMapResolutionRatio = p_Reader.ReadSingle();

        NodeCount = p_Reader.ReadUInt32();
        PersistentNodeCount = p_Reader.ReadUInt32();
        // Two consecutive counts are summed into one total.
        PersistentNodeCount += p_Reader.ReadUInt32();

        _ = p_Reader.ReadUInt32();
        NodeBorderWidth = p_Reader.ReadUInt32();
        
        MinMaxStackSize = 0U;
        // The side halves per level from 2^(depth-1), with two values per cell, so depth 3 gives
        // 16*2 + 4*2 + 1*2 = 42. A depth of 0 skips the loop and leaves the size at 0.
        int _MinMaxStackSide = (1 << ((int)MinMaxStackDepth - 1));

        for (int _i = 0; _i < MinMaxStackDepth; ++_i)
            MinMaxStackSize += (uint)((_MinMaxStackSide >> _i) * (_MinMaxStackSide >> _i) * 2);

        OccluderGridStackSize = 0U;
        int _OccluderGridStackSide = (1 << ((int)OccluderGridStackDepth - 1));

        for (int _i = 0; _i < OccluderGridStackDepth; ++_i)
        {
            // Each level counts side+1 per axis, so depth 3 gives 25 + 9 + 4 = 38.
            int _Side = (_OccluderGridStackSide >> _i) + 1;
            OccluderGridStackSize += (uint)(_Side * _Side);
        }

        QuadtreeNodeId _Root = new QuadtreeNodeId
        {
            Level = 0,
            IndexX = 0,
            IndexY = 0
        };

        // The root takes index 0, so child blocks start at 1.
        uint _FirstFreeNodeIndex = 1U;
        LoadNodes(p_Reader, 0U, ref _FirstFreeNodeIndex, _Root);
    }

    #endregion
}

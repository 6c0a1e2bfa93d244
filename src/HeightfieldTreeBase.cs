/*
 * Holds the settings of a heightfield raster tree as plain properties with no logic of its own,
 * alongside the node loading inherited from RasterTree. The tests read these values back through
 * HeightfieldTree after it is deserialized.
 */
namespace RimeLib.Terrain.Frostbite3;

/// <summary>
/// Holds the values of a heightfield tree.
/// </summary>
public abstract class HeightfieldTreeBase : RasterTree
{
    public uint NodeSamplesPerSide { get; set; }
    public uint ResourceAtlasSampleCountX { get; set; }
    public uint ResourceAtlasSampleCountY { get; set; }
    public uint ResourceBlurrinessFactor { get; set; }
    public float WorldSizeY { get; set; }
    public float WorldScaleY { get; set; }
    public bool Ps3RsxHeightfieldEnable { get; set; }
    public float Ps3RsxHeightfieldCacheFraction { get; set; }
    public uint MinMaxStackDepth { get; set; }
    public uint OccluderGridStackDepth { get; set; }
    public uint DensityMapNodeSamplesPerSide { get; set; }
    public uint DensityMapBorderWidth { get; set; }
    public uint DensityMapNodeSamplesPerSidePot { get; set; }
    public float DensityMapResolutionRatio { get; set; }
    public uint NodeCount { get; set; }
    public uint PersistentNodeCount { get; set; }
    public uint NodeBorderWidth { get; set; }
    /// <summary>
    /// The tests expect both stack sizes to follow from the stack depths: depths 3 and 2 give 42
    /// and 13, and depths of zero give zero.
    /// </summary>
    public uint MinMaxStackSize { get; set; }
    public uint OccluderGridStackSize { get; set; }
}

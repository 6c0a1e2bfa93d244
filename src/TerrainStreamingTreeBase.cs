using System.Collections.Generic;

namespace RimeLib.Terrain.Frostbite3;

/// <summary>
/// Holds the values of a terrain streaming tree.
/// </summary>
public abstract class TerrainStreamingTreeBase
{
    public uint UnblurredSamplesPerNodeSidePot { get; set; }
    public bool TrackTextureDetailFalloff { get; set; }
    public float InvisibleDetailReductionFactor { get; set; }
    public float OccludedDetailReductionFactor { get; set; }
    public uint ResourceBlurriness { get; set; }
    public uint NodeCount { get; set; }
    public bool FreeStreamingEnabled { get; set; }

    /// <summary>
    /// The raster trees, each at the index of its type; absent types stay null.
    /// </summary>
    public List<RasterTree?> RasterTrees { get; set; } = new();
}

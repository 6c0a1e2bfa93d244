namespace RimeLib.Terrain.Frostbite3;

/// <summary>
/// Represents a terrain material tree.
/// </summary>
public class TerrainMaterialTree : RasterTree
{
}

namespace RimeLib.Terrain.Frostbite3;

/// <summary>
/// Represents a destruction depth tree.
/// </summary>
public class DestructionDepthTree : RasterTree
{
}

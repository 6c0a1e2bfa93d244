/*
 * Reads a terrain streaming tree in three parts: a header of detail settings, then tagged raster
 * tree sections up to an End tag, then a quadtree of node records. Known section types build their
 * own tree object and read themselves, while unknown ones are skipped by their declared byte size.
 * LoadNodes is the recursive quadtree walk that HeightfieldTree also calls, with the same root and
 * first free index.
 */
using RimeLib.Frostbite;
using RimeLib.Frostbite.Core;
using RimeLib.IO;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace RimeLib.Terrain.Frostbite3;

/// <summary>
/// Represents a terrain streaming tree.
/// </summary>
/// <remarks>
/// Inherits directly from <see cref="TerrainStreamingTreeBase"/>.
/// </remarks>
public partial class TerrainStreamingTree : TerrainStreamingTreeBase, IFbSerializable
{
    #region Non-Public Methods

    /// <summary>
    /// Reads one node record and, when it has children, recurses depth first into all four in
    /// order. Child indices come in blocks of four taken from p_FirstFreeNodeIndex, so the root's
    /// children get 1 to 4 and the first child's children get 5 to 8.
    /// </summary>
    internal static void LoadNodes(RimeReader p_Reader, uint p_NodeIndex, ref uint p_FirstFreeNodeIndex, QuadtreeNodeId p_NodeId)
    {
        // Throws instead of overflowing the stack when the tree is very deep.
        RuntimeHelpers.EnsureSufficientExecutionStack();

        _ = p_Reader.ReadUInt32();
        _ = new GUID(p_Reader);

        // A second id pair follows only when this flag is set.
        if (p_Reader.ReadBool())
        {
            _ = p_Reader.ReadUInt32();
            _ = new GUID(p_Reader);
        }

        _ = p_Reader.ReadBool();

        // This flag marks whether four child records follow.
        if (p_Reader.ReadBool())
        {
            uint _ChildrenBaseNodeIndex = p_FirstFreeNodeIndex;
            // The whole block is reserved before recursing so that siblings keep consecutive
            // indices.
            p_FirstFreeNodeIndex += 4U;

            for (int _j = 0; _j < 4; ++_j)
            {
                QuadtreeNodeId _NodeId = new QuadtreeNodeId(p_NodeId);
                _NodeId.Level++;
                // A child's coordinates double the parent's and add the per-child offset, and the
                // ushort cast drops any higher bits.
                _NodeId.IndexX = (ushort)(QuadtreeNodeId.m_QuadtreeNodeChildOffsetX[_j] + (_NodeId.IndexX << 1));
                _NodeId.IndexY = (ushort)(QuadtreeNodeId.m_QuadtreeNodeChildOffsetY[_j] + (_NodeId.IndexY << 1));
                LoadNodes(p_Reader, (uint)(_j + _ChildrenBaseNodeIndex), ref p_FirstFreeNodeIndex, _NodeId);
            }
        }
    }

    #endregion

    #region Public Methods

    /// <inheritdoc />
    public void Deserialize(RimeReader p_Reader)
    {
        UnblurredSamplesPerNodeSidePot = p_Reader.ReadUInt32();
        TrackTextureDetailFalloff = p_Reader.ReadBool();
        InvisibleDetailReductionFactor = p_Reader.ReadSingle();
        OccludedDetailReductionFactor = p_Reader.ReadSingle();
        ResourceBlurriness = p_Reader.ReadUInt32();
        _ = p_Reader.ReadUInt32();
        NodeCount = p_Reader.ReadUInt32();
        FreeStreamingEnabled = p_Reader.ReadBool();
        // Five empty slots, indexed by the tree type value.
        RasterTrees = new List<RasterTree>(new RasterTree[5]);

        while (true)
        {
            RasterTree.RasterTreeTypes _TreeType = (RasterTree.RasterTreeTypes)p_Reader.ReadByte();

            if (_TreeType == RasterTree.RasterTreeTypes.End)
                break;

            uint _DataSize = p_Reader.ReadUInt32();

            // A size of zero is rejected even for section types that would be skipped.
            if (_DataSize < 1U)
                throw new InvalidDataException("Raster tree load size is invalid.");

            switch (_TreeType)
            {
                case RasterTree.RasterTreeTypes.Heightfield:
                    // Known types read their own bytes, and _DataSize is not compared with what
                    // they consume.
                    RasterTrees[(int)_TreeType] = new HeightfieldTree();
                    RasterTrees[(int)_TreeType]!.Deserialize(p_Reader);
                    break;
                case RasterTree.RasterTreeTypes.TerrainMaterial:
                    RasterTrees[(int)_TreeType] = new TerrainMaterialTree();
                    RasterTrees[(int)_TreeType]!.Deserialize(p_Reader);
                    break;
                case RasterTree.RasterTreeTypes.DestructionDepth:
                    RasterTrees[(int)_TreeType] = new DestructionDepthTree();
                    RasterTrees[(int)_TreeType]!.Deserialize(p_Reader);
                    break;
                default:
                    // An unknown section is skipped by its declared size.
                    p_Reader.Seek(_DataSize, SeekOrigin.Current);
                    break;
            }
        }

        QuadtreeNodeId _Root = new QuadtreeNodeId
        {
            IndexY = 0,
            IndexX = 0,
            Level = 0
        };

        uint _FirstFreeNodeIndex = 1U;
        LoadNodes(p_Reader, 0U, ref _FirstFreeNodeIndex, _Root);
    }

    #endregion
}

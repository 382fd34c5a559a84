// Stand-in for Unity's Terrain and TerrainData: a flat terrain of the default resolutions whose
// height and splat maps read back as zeros.
namespace UnityEngine
{
    public class TerrainData : Object
    {
        public int heightmapResolution { get; set; } = 33;

        public int alphamapResolution { get; set; } = 16;

        public int alphamapLayers { get; }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            return new float[height, width];
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            return new float[height, width, alphamapLayers];
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }
}

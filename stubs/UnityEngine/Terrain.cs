// Stands in for the Unity engine: Terrain and TerrainData. The data has the size and resolutions
// of a new terrain and keeps the alphamaps that are set. The game sets no heights, so the terrain
// is flat at its position's height.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class TerrainData : Object
    {
        internal Vector3 m_Size = new Vector3(500f, 600f, 500f);
        internal int m_HeightmapResolution = 513;
        internal int m_AlphamapResolution = 512;
        // A new terrain has no texture layers.
        internal int m_AlphamapLayers = 0;
        // [y, x, layer], as Unity orders alphamaps; made when first set.
        private float[,,] m_Alphamaps;

        public int alphamapHeight
        {
            get { return m_AlphamapResolution; }
        }

        public int alphamapLayers
        {
            get { return m_AlphamapLayers; }
        }

        public int alphamapWidth
        {
            get { return m_AlphamapResolution; }
        }

        public int heightmapHeight
        {
            get { return m_HeightmapResolution; }
        }

        public int heightmapWidth
        {
            get { return m_HeightmapResolution; }
        }

        public Vector3 size
        {
            get { return m_Size; }
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] map = new float[height, width, m_AlphamapLayers];
            if (m_Alphamaps != null)
            {
                for (int row = 0; row < height; row++)
                {
                    for (int column = 0; column < width; column++)
                    {
                        for (int layer = 0; layer < m_AlphamapLayers; layer++)
                        {
                            map[row, column, layer] = m_Alphamaps[y + row, x + column, layer];
                        }
                    }
                }
            }
            return map;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            if (m_Alphamaps == null)
            {
                m_Alphamaps = new float[m_AlphamapResolution, m_AlphamapResolution, m_AlphamapLayers];
            }
            for (int row = 0; row < map.GetLength(0); row++)
            {
                for (int column = 0; column < map.GetLength(1); column++)
                {
                    for (int layer = 0; layer < m_AlphamapLayers; layer++)
                    {
                        m_Alphamaps[y + row, x + column, layer] = map[row, column, layer];
                    }
                }
            }
        }

        public float GetHeight(int x, int y)
        {
            return 0f;
        }

        public float GetInterpolatedHeight(float x, float y)
        {
            return 0f;
        }

        public Vector3 GetInterpolatedNormal(float x, float y)
        {
            return Vector3.up;
        }

        public float GetSteepness(float x, float y)
        {
            return 0f;
        }
    }

    public sealed class Terrain : Behaviour
    {
        private static readonly List<Terrain> s_Terrains = new List<Terrain>();

        internal TerrainData m_TerrainData = new TerrainData();

        internal override void OnEngineAdded()
        {
            s_Terrains.Add(this);
        }

        internal override void OnEngineRemoved()
        {
            s_Terrains.Remove(this);
        }

        // The first enabled terrain in the scene.
        public static Terrain activeTerrain
        {
            get
            {
                foreach (Terrain terrain in s_Terrains)
                {
                    if (!terrain.m_GameObject.IsAsset && terrain.isActiveAndEnabled)
                    {
                        return terrain;
                    }
                }
                return null;
            }
        }

        public TerrainData terrainData
        {
            get { return m_TerrainData; }
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        // The height under a world position, measured from the terrain's own height.
        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}

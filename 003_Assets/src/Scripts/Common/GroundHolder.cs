/*
 * Copies the heightmap of the first TerrainCollider in the scene when the singleton is created,
 * and answers world-position height queries from that copy. A query takes the sample at or below
 * the position on each axis, with no interpolation. Positions beyond the terrain are clamped to
 * its edge.
 */
using UnityEngine;
using GameCreator.Runtime.Common;

public class GroundHolder : Singleton<GroundHolder>
{
    protected override bool SurviveSceneLoads => false;

    /// <summary>
    /// Null if no terrain collider or terrain data was found. Unity returns the samples indexed [z,
    /// x], each from 0 to 1.
    /// </summary>
    private float[,] heightMap;
    private Vector3 terrainPosition;
    private Vector3 terrainSize;

    protected override void OnCreate()
    {
        CacheTerrainData();
    }


    private void CacheTerrainData()
    {
        TerrainCollider terrainCollider = FindFirstObjectByType<TerrainCollider>();
        if (terrainCollider == null || terrainCollider.terrainData == null)
        {
            Printer.Warning("Cannot find terrain collider or its data, will not do be able to help");
            return;
        }

        TerrainData terrainData = terrainCollider.terrainData;

        // Cache the heightmap data
        heightMap = terrainData.GetHeights(0, 0, terrainData.heightmapResolution, terrainData.heightmapResolution);

        // Cache terrain properties
        terrainPosition = terrainCollider.transform.position;
        terrainSize = terrainData.size;  
    }

    public float GetHeightFromCachedData(Vector3 position)
    {
        if (heightMap == null)
        {
            Debug.LogError("Heightmap data is not cached. Ensure CacheTerrainData is called before using this method.");
            return 0f;
        }

        // Example: a terrain at x=100 with width 200 has 513 samples per side. Then x=200 gives
        // 0.5, and floor(0.5*512)=256. A sample of 0.25 on a 600-high terrain at y=10 returns 160.
        float normalizedX = (position.x - terrainPosition.x) / terrainSize.x;
        float normalizedZ = (position.z - terrainPosition.z) / terrainSize.z;

        // Convert normalized coordinates to heightmap indices
        int x = Mathf.Clamp(Mathf.FloorToInt(normalizedX * (heightMap.GetLength(0) - 1)), 0, heightMap.GetLength(0) - 1);
        int z = Mathf.Clamp(Mathf.FloorToInt(normalizedZ * (heightMap.GetLength(1) - 1)), 0, heightMap.GetLength(1) - 1);

        // Fetch the height value from the cached heightmap
        float normalizedHeight = heightMap[z, x];

        Printer.Info($"HEIGHT {normalizedHeight}, map {heightMap}");
        // Scale the height to the terrain's height range
        return terrainPosition.y + (normalizedHeight * terrainSize.y);
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid map with pathing toward an exit.
/// </summary>
public interface IMapInfo
{
    int height { get; }
    int width { get; }

    // Is Tile position in bounds?
    bool IsOnMap(int x, int y);
    /// <summary>
    /// Float overloads take world positions; int overloads take tile coordinates.
    /// </summary>
    bool IsOnMap(float x, float y);
    bool IsOnMap(Vector2Int position);
    bool IsOnMap(Vector2 position);

    // Is the next tile in frame?
    bool IsNextTile(Map.Tile tile, Map.Tile next);

    #region tile gets
    // Get next tile in path
    Map.Tile GetNextTile(Map.Tile tile);

    // Get closest tile to position
    Map.Tile GetClosestTile(Vector2 position);
    Map.Tile GetClosestTile(Vector2Int position);
    
    // Get closest tile to position that has a path
    Map.Tile GetClosestPath(Vector2 position);

    // Return position advanced along path from tile toward exit
    Vector2 AdvancePosition(Map.Tile start, float distance);

    // Get tile on position
    Map.Tile GetTile(Vector2 position);
    Map.Tile GetTile(Vector2Int position);
    Map.Tile GetTile(int x, int y);
    #endregion

    #region tile distance gets
    // Get tile's pathing distance to exit
    int GetDistance(Map.Tile tile);
    int GetDistance(int x, int y);
    int GetDistance(Vector2Int position);
    #endregion

    // List of tiles of a type
    IReadOnlyList<Map.Tile> GetTilesOfType(Map.Tile.Type type);

    // List of tiles of a type that have not been built on
    IReadOnlyList<Map.Tile> GetUnbuiltTilesOfType(Map.Tile.Type type);

    #region tile state change commands
    void RecalculatePath();
    /// <summary>
    /// is_pathing_blocked says whether the built tile blocks the path; returns false if the build
    /// is refused.
    /// </summary>
    bool TryBuildTile(Vector2Int position, bool is_pathing_blocked);
    bool TryBuildTile(Map.Tile tile, bool is_pathing_blocked);
    /// <summary>
    /// Reverses TryBuildTile for that tile.
    /// </summary>
    void UnbuildTile(Map.Tile tile);
    #endregion
}

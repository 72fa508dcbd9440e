// Stand-in for tk2dTileMap (2D Toolkit, not available here): nothing is drawn; the map holds a tile id per cell
// and layer (-1 where none was set). Tiles lie in the object's local XY plane, tile (x, y) spanning local
// [x, x+1] x [y, y+1], mapped to the world by the transform (position, rotation and localScale, so the scale
// is the tile size). A map in the world's XZ plane is rotated Quaternion.Euler(90, 0, 0).
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
    readonly Dictionary<(int layer, int x, int y), int> tiles = new Dictionary<(int layer, int x, int y), int>();

    public int width { get; set; }
    public int height { get; set; }

    public void Build()
    {
    }

    public Vector3 GetTilePosition(int x, int y)
    {
        Vector3 local = Vector3.Scale(transform.localScale, new Vector3(x + 0.5f, y + 0.5f, 0f));
        return transform.position + Quaternion.Rotate(transform.rotation, local);
    }

    public bool GetTileAtPosition(Vector3 position, out int x, out int y)
    {
        Vector3 local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
        x = (int)Math.Floor(local.x / transform.localScale.x);
        y = (int)Math.Floor(local.y / transform.localScale.y);
        return x >= 0 && x < width && y >= 0 && y < height;
    }

    public int GetTileIdAtPosition(Vector3 position, int layer)
    {
        int x, y, tile;
        return GetTileAtPosition(position, out x, out y) && tiles.TryGetValue((layer, x, y), out tile) ? tile : -1;
    }

    public void SetTile(int x, int y, int layer, int tile)
    {
        if (x >= 0 && x < width && y >= 0 && y < height)
        {
            tiles[(layer, x, y)] = tile;
        }
    }
}

/*
 * Models one board cell: its grid position, mine flag, revealed state and the sprite index it
 * shows. Clicking reveals a cell by counting mines among its eight neighbours. A zero count
 * reveals those neighbours recursively, and a mine reveals every cell on the board. Flagging
 * toggles a marker that blocks clicks. Each tile creates its own sprite object under
 * MineClearer.Instance and finds its neighbours through the shared Cells array.
 */
using UnityEngine;

/// <summary>
/// Enum order is the sprite index into MineClearer.Textures: Value1..Value8 sit at 4..11, so a
/// count n maps to n + 3.
/// </summary>
public enum TileTexture
{ 
    Unknown,
    Clear,
    Flagged,
    Mine,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5,
    Value6,
    Value7,
    Value8
}

public class Tile
{
    public byte x;
    public byte y;

    /// <summary>
    /// Also records the flagged state, which is why ClickTile checks it before revealing.
    /// </summary>
    public byte ActiveTexture;

    public bool IsMine = false;

    /// <summary>
    /// Set before any reveal work, so the recursive reveals never process a tile twice.
    /// </summary>
    public bool Clicked = false;

    public GameObject CellObject;
    public SpriteRenderer SpriteRenderer;

    public Tile(byte x, byte y)
    {
        this.y = y;
        this.x = x;

        CellObject = GameObject.Instantiate(MineClearer.Instance.CellPrefab);
        CellObject.name = $"Cell ({x}, {y})";
        CellObject.transform.SetParent(MineClearer.Instance.transform);
        // Offsetting by MapScale/2 centres the grid on the origin and matches the cursor placement
        // in MineClearer.
        CellObject.transform.position = new Vector3 (x - (GameData.MapScale/2), y - (GameData.MapScale / 2), 0);
        SpriteRenderer = CellObject.GetComponent<SpriteRenderer>();
    }

    private void UpdateTile()
    {
        SpriteRenderer.sprite = MineClearer.Instance.Textures[ActiveTexture];
    }

    public void ClickTile()
    {
        // This early return ends both the flood fill and the reveal-all loop.
        if(Clicked)
        {
            return;
        }

        if (ActiveTexture == (byte)TileTexture.Flagged)
        {
            return;
        }

        Clicked = true;

        if (IsMine)
        {
            ActiveTexture = (byte)TileTexture.Mine;
            // This tile is already marked Clicked, so it returns at once inside the loop; flagged
            // cells stay hidden.
            foreach (Tile tile in MineClearer.Instance.Cells)
            {
                tile.ClickTile();
            }
        }
        else
        {
            byte mineCount = 0;

            // Neighbours outside the grid come back null and are skipped, so a corner cell checks
            // only three.
            for (byte i = 0; i < 8; i++)
            {
                if (GetNeighbour(i) is not null)
                {
                    if (GetNeighbour(i).IsMine)
                    {
                        mineCount++;
                    }
                }
            }

            // With no adjacent mines, every neighbour is revealed too. The reveal spreads through
            // the connected empty region and stops at numbered cells, which do not recurse.
            if (mineCount == 0)
            {
                ActiveTexture = (byte)TileTexture.Clear;

                for (byte i = 0; i < 8; i++)
                {
                    if (GetNeighbour(i) is not null)
                    {
                        GetNeighbour(i).ClickTile();
                    }
                }
            }
            else
            {
                if (mineCount == 7)
                {
                    Debug.Log("7!");
                }
                else if (mineCount == 8)
                {
                    Debug.Log("8!");
                }

                // For example, 3 adjacent mines gives index 6, which is Value3.
                ActiveTexture = (byte)(mineCount + 3);
            }
        }

        UpdateTile();
    }

    public void FlagTile()
    {
        // Only hidden or flagged tiles toggle; a revealed tile keeps its texture.
        if (ActiveTexture == (byte)TileTexture.Unknown)
        {
            ActiveTexture = (byte)TileTexture.Flagged;
        }
        else if (ActiveTexture == (byte)TileTexture.Flagged)
        {
            ActiveTexture = (byte)TileTexture.Unknown;
        }

        UpdateTile();
    }

    /// <summary>
    /// Valid coordinates run from 0 to MapScale - 1 on both axes.
    /// </summary>
    public bool IsTileInMap(short x, short y)
    {
        return x >= 0 && x <= (GameData.MapScale - 1) && y >= 0 && y <= (GameData.MapScale - 1);
    }
    /// <summary>
    /// Indexes 0..7 go clockwise starting from up; any other index returns null.
    /// </summary>
    public Tile GetNeighbour(byte index)
    {
        switch (index)
        {
            case 0: //Up 
                if (!IsTileInMap(x, (byte)(y + 1))) { return null; }
                return MineClearer.Instance.Cells[   x, (y + 1)];
            case 1: //Up Right
                if (!IsTileInMap((byte)(x + 1), (byte)(y + 1))) { return null; }
                return MineClearer.Instance.Cells[(x + 1), (y + 1)];
            case 2: //Right
                if (!IsTileInMap((byte)(x + 1), y)) { return null; }
                return MineClearer.Instance.Cells[(x + 1),    y];
            case 3: //Down Right
                if (!IsTileInMap((byte)(x + 1), (byte)(y - 1))) { return null; }
                return MineClearer.Instance.Cells[(x + 1), (y - 1)];
            case 4: //Down
                if (!IsTileInMap(x, (byte)(y - 1))) { return null; }
                return MineClearer.Instance.Cells[    x,  (y - 1)];
            case 5: //Down Left
                // At x or y = 0, (byte)(x - 1) wraps to 255, which is outside the map, so edge
                // tiles get null instead of an out-of-range index.
                if (!IsTileInMap((byte)(x - 1), (byte)(y - 1))) { return null; }
                return MineClearer.Instance.Cells[(x - 1), (y - 1)];
            case 6: //Left
                if (!IsTileInMap((byte)(x - 1), y)) { return null; }
                return MineClearer.Instance.Cells[(x - 1),    y   ];
            case 7: //Up Left
                if (!IsTileInMap((byte)(x - 1), (byte)(y + 1))) { return null; }
                return MineClearer.Instance.Cells[(x - 1), (y + 1)];
            default:
                return null;
        }
    }
}

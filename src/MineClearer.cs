/*
 * Runs a minesweeper-style board in Unity. On start and on each restart it reads the board size
 * and mine count from an options file, sizes the window and camera to the grid, and fills a square
 * array of Tile objects with randomly placed mines. Each frame it maps the mouse to a grid cell,
 * moves the cursor there and passes left and right clicks to that tile. Tiles reach the board
 * through the static Instance and Cells, so Instance must be set before any Tile is built.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MineClearer : MonoBehaviour
{
    public static MineClearer Instance;
    public static string OptionsPath;

    public Sprite[] Textures = new Sprite[13];
    public GameObject CellPrefab;
    public Transform CursorTransform;

    byte xSelect = 0;
    byte ySelect = 0;

    public Tile[,] Cells;

    public Camera Camera;

    private void Start()
    {
        Instance = this;
        OptionsPath = Path.Combine(Application.persistentDataPath, "options.txt");

        LoadSettings();

        // GenerateMineGrid keeps looping until every mine has found a free cell, so with more
        // mines than cells it would never finish; quitting here avoids that.
        if(GameData.NumberOfMines > (GameData.MapScale * GameData.MapScale))
        {
            Application.Quit();
            return;
        }

        Cells = new Tile[GameData.MapScale, GameData.MapScale];

        // Each cell gets 16 pixels, and orthographicSize is half the visible height, so MapScale
        // world units fill the window at one unit per cell.
        Screen.SetResolution(GameData.MapScale * 16, GameData.MapScale * 16, FullScreenMode.Windowed);
        Camera.orthographicSize = GameData.MapScale / 2f;
        // Cells sit at index minus MapScale/2 using integer division. For 25 they span -12..12 and
        // the camera stays at 0; for 24 they span -12..11 and the camera moves to -0.5.
        Camera.transform.position = Vector2.one * (1 - GameData.MapScale % 2) / -2f;
        GenerateMineGrid();
    }

    private void LoadSettings()
    {
        if (File.Exists(OptionsPath))
        {
            string[] options = File.ReadAllLines(OptionsPath);

            // Each line is read as key:value and only the text after the colon is used, so line
            // order, not the key, decides which setting a value sets.
            GameData.MapScale = (byte)Convert.ToInt16(options[0].Split(':')[1]);
            GameData.NumberOfMines = Convert.ToUInt16(options[1].Split(':')[1]);
        }
        else
        {
            // GameData is left unchanged here; on first run it holds 25 and 100, which match the
            // text written.
            File.WriteAllText(OptionsPath, "MapScale:25\nMineCount:100");
        }
    }

    private void GenerateMineGrid()
    {
        for (byte x = 0; x < GameData.MapScale; x++)
        {
            for (byte y = 0; y < GameData.MapScale; y++)
            {
                Cells[x, y] = new Tile(x, y);
            }
        }

        int minesPlaced = 0;

        // A random cell that is already mined is retried, so exactly NumberOfMines distinct cells
        // end up mined.
        while(minesPlaced < GameData.NumberOfMines)
        {
            byte randomX = (byte)UnityEngine.Random.Range(0, GameData.MapScale);
            byte randomY = (byte)UnityEngine.Random.Range(0, GameData.MapScale);

            if (Cells[randomX, randomY].IsMine)
                continue;

            Cells[randomX, randomY].IsMine = true;
            minesPlaced++;
        }
    }

    public bool IsTileInMap(short x, short y)
    {
        return x >= 0 && x <= (GameData.MapScale - 1) && y >= 0 && y <= (GameData.MapScale - 1);
    }

    private void RestartGame()
    {
        foreach (Tile tile in Cells)
        {
            // Cell GameObjects must be destroyed here, because dropping the Tile references alone
            // would leave them in the scene.
            Destroy(tile.CellObject);
        }

        for (byte x = 0; x < GameData.MapScale; x++)
        {
            for (byte y = 0; y < GameData.MapScale; y++)
            {
                Cells[x, y] = null;
            }
        }
        
        LoadSettings();

        if(GameData.NumberOfMines > (GameData.MapScale * GameData.MapScale))
        {
            Application.Quit();
            return;
        }

        Cells = new Tile[GameData.MapScale, GameData.MapScale];

        Screen.SetResolution(GameData.MapScale * 16, GameData.MapScale * 16, FullScreenMode.Windowed);
        Camera.orthographicSize = GameData.MapScale / 2f;
        Camera.transform.position = Vector2.one * (1 - GameData.MapScale % 2) / -2f;

        GenerateMineGrid();
    }

    private void Update()
    {
        // GetKey is true on every frame the key is held, so holding R rebuilds the board each
        // frame.
        if (Input.GetKey(KeyCode.R))
        {
            RestartGame();
        }

        if (Input.GetMouseButton(0))
        {
            // Holding the left button calls ClickTile every frame; once the tile is revealed,
            // later calls return early.
            if(IsTileInMap(xSelect, ySelect))
                Cells[xSelect, ySelect].ClickTile();
        }
        else if (Input.GetMouseButtonDown(1))
        {
            if (IsTileInMap(xSelect, ySelect))
                Cells[xSelect, ySelect].FlagTile();
        }

        // The column is the fraction of the window width scaled by MapScale: with MapScale 25 and
        // a 400-pixel window, a mouse x of 130 gives floor(8.125) = 8.
        xSelect = (byte)Mathf.FloorToInt(GameData.MapScale * (Input.mousePosition.x / Screen.width));
        // A mouse exactly at the right or top edge yields MapScale, and the modulo below folds it
        // to 0.
        ySelect = (byte)Mathf.FloorToInt(GameData.MapScale * (Input.mousePosition.y / Screen.height));

        //Quick fix
        xSelect %= GameData.MapScale;
        ySelect %= GameData.MapScale;

        // Uses the same offset as the Tile constructor, so the cursor lands on the selected cell.
        CursorTransform.position = new Vector3(xSelect - (GameData.MapScale / 2), ySelect - (GameData.MapScale / 2), 0);
    }
}

/// <summary>
/// Settings shared by both classes; the initial values stay in use when no options file exists.
/// </summary>
static class GameData
{
    public static byte MapScale = 25;
    public static UInt16 NumberOfMines = 100;
}

// Plays the Unity engine's part for the game: sets up the scene that MineClearer's fields expect,
// calls Start and then Update frame by frame, turns typed commands into mouse and key input, and
// draws the board as text. No game rule lives here.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class Host
{
    public readonly MineClearer Game;

    public Host()
    {
        Game = new GameObject("MineClearer", new MineClearer()).GetComponent<MineClearer>();
        Game.Textures = Enum.GetNames<TileTexture>().Select(name => new Sprite { name = name }).ToArray();
        Game.CellPrefab = new GameObject("Cell", new SpriteRenderer { sprite = Game.Textures[(int)TileTexture.Unknown] });
        Game.CursorTransform = new GameObject("Cursor").transform;
        Game.Camera = new GameObject("Camera", new Camera()).GetComponent<Camera>();
    }

    public static void Main()
    {
        Host host = new Host();
        if (!host.Start())
        {
            return;
        }

        Console.WriteLine(host.Draw());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (host.Command(line))
            {
                if (Application.QuitCalled)
                {
                    return;
                }

                Console.WriteLine(host.Draw());
            }
        }
    }

    // Returns false when Start quit the game.
    public bool Start()
    {
        Call("Start");
        return !Application.QuitCalled;
    }

    public void Frame()
    {
        Call("Update");
    }

    public bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        if (words is ["r"])
        {
            Input.HeldKeys.Add(KeyCode.R);
            Frame();
            Input.HeldKeys.Clear();
            return true;
        }

        if (words is ["click" or "flag", _, _] && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y))
        {
            // The first frame moves the cursor onto the cell, the second presses the button there.
            Input.mousePosition = new Vector3((x + 0.5f) * Screen.width / Game.Cells.GetLength(0), (y + 0.5f) * Screen.height / Game.Cells.GetLength(1), 0);
            Frame();
            int button = words[0] == "click" ? 0 : 1;
            Input.HeldButtons.Add(button);
            Input.ButtonsDown.Add(button);
            Frame();
            Input.HeldButtons.Clear();
            Input.ButtonsDown.Clear();
            return true;
        }

        Console.WriteLine("usage: click X Y | flag X Y | r");
        return false;
    }

    public string Draw()
    {
        StringBuilder text = new StringBuilder();
        for (int y = Game.Cells.GetLength(1) - 1; y >= 0; y--)
        {
            for (int x = 0; x < Game.Cells.GetLength(0); x++)
            {
                string sprite = Game.Cells[x, y].SpriteRenderer.sprite.name;
                text.Append(sprite switch { "Unknown" => '#', "Clear" => '.', "Flagged" => 'F', "Mine" => '*', _ => sprite[^1] });
            }
            text.Append('\n');
        }

        Tile cursor = Game.Cells.Cast<Tile>().FirstOrDefault(tile => tile.CellObject.transform.position.Equals(Game.CursorTransform.position));
        return text.Append("cursor: ").Append(cursor?.CellObject.name).ToString();
    }

    void Call(string method)
    {
        typeof(MineClearer).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Game, null);
    }
}

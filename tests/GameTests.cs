using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The game and the engine stand-in keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public GameTests()
    {
        Application.persistentDataPath = folder;
        Application.QuitCalled = false;
        // A fresh process starts with GameData's defaults; an earlier test may have changed them.
        Type gameData = typeof(MineClearer).Assembly.GetType("GameData");
        gameData.GetField("MapScale").SetValue(null, (byte)25);
        gameData.GetField("NumberOfMines").SetValue(null, (ushort)100);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    Host Start(string options)
    {
        File.WriteAllText(Path.Combine(folder, "options.txt"), options);
        Host host = new Host();
        host.Start();
        return host;
    }

    static int Mines(Host host)
    {
        return host.Game.Cells.Cast<Tile>().Count(tile => tile.IsMine);
    }

    static string Board(Host host)
    {
        // Draw ends with "\ncursor: " and a cell name, so the first piece is the rows alone.
        return host.Draw().Split("\ncursor")[0];
    }

    static string Rows(int size, char cell)
    {
        // TrimEnd drops the last newline to match Board, which cuts before "\ncursor". For
        // example, Rows(2, '#') gives "##\n##".
        return string.Concat(Enumerable.Repeat(new string(cell, size) + "\n", size)).TrimEnd();
    }

    [Fact]
    public void StartWithoutOptionsWritesDefaults()
    {
        Host host = new Host();

        Assert.True(host.Start());
        Assert.Equal("MapScale:25\nMineCount:100", File.ReadAllText(Path.Combine(folder, "options.txt")));
        Assert.Equal(Rows(25, '#'), Board(host));
        Assert.Equal(100, Mines(host));
    }

    [Fact]
    public void StartReadsOptions()
    {
        Host host = Start("MapScale:10\nMineCount:5");

        Assert.Equal(Rows(10, '#'), Board(host));
        Assert.Equal(5, Mines(host));
        Assert.Equal((160, 160), (Screen.width, Screen.height));
        Assert.Equal(5, host.Game.Camera.orthographicSize);
        Assert.Equal(new Vector3(-0.5f, -0.5f, 0), host.Game.Camera.transform.position);
    }

    [Fact]
    public void StartQuitsWithMoreMinesThanCells()
    {
        Host host = Start("MapScale:2\nMineCount:5");

        Assert.True(Application.QuitCalled);
        Assert.Null(host.Game.Cells);
    }

    [Fact]
    public void RevealShowsCountAreaAndWholeBoardOnMine()
    {
        Host host = Start("MapScale:5\nMineCount:0");
        // With no mines placed, the test sets its own. Both are in the top-right corner because
        // Draw prints the highest y first.
        host.Game.Cells[4, 4].IsMine = true;
        host.Game.Cells[4, 3].IsMine = true;

        host.Command("click 3 4");
        Assert.Equal("###2#\n#####\n#####\n#####\n#####", Board(host));

        host.Command("click 0 0");
        Assert.Equal("...2#\n...2#\n...11\n.....\n.....", Board(host));

        host.Command("flag 4 3");
        host.Command("click 4 4");
        Assert.Equal("...2*\n...2F\n...11\n.....\n.....", Board(host));
    }

    [Fact]
    public void FlagTogglesAndBlocksReveal()
    {
        Host host = Start("MapScale:3\nMineCount:0");

        host.Command("flag 1 1");
        host.Command("click 1 1");
        Assert.Equal("###\n#F#\n###", Board(host));

        host.Command("flag 1 1");
        Assert.Equal(Rows(3, '#'), Board(host));

        host.Command("click 0 0");
        host.Command("flag 1 1");
        Assert.Equal(Rows(3, '.'), Board(host));
    }

    [Fact]
    public void RestartRereadsOptions()
    {
        Host host = Start("MapScale:10\nMineCount:5");
        host.Command("click 0 0");
        File.WriteAllText(Path.Combine(folder, "options.txt"), "MapScale:4\nMineCount:2");

        host.Command("r");

        Assert.Equal(Rows(4, '#'), Board(host));
        Assert.Equal(2, Mines(host));

        // More mines than cells must quit, as at start, and not hang placing mines.
        File.WriteAllText(Path.Combine(folder, "options.txt"), "MapScale:2\nMineCount:5");
        // Running the command in a task with a ten-second Wait makes a hang fail the test instead
        // of blocking the run.
        Assert.True(Task.Run(() => host.Command("r")).Wait(TimeSpan.FromSeconds(10)));
        Assert.True(Application.QuitCalled);
    }

    [Fact]
    public void CursorFollowsMouse()
    {
        Host host = Start("MapScale:25\nMineCount:0");
        Input.mousePosition = new Vector3(200, 0, 0);

        host.Frame();

        Assert.Equal(0, host.Game.CursorTransform.position.x);
        Assert.EndsWith("cursor: Cell (12, 0)", host.Draw());
    }
}

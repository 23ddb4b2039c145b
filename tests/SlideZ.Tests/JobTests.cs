using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using Xunit;

namespace SlideZ;

// the jobs of SlideZ, driven as the host drives it; the app keeps state in static fields, so the tests run one at a time
public class JobTests
{
	static readonly string[] startingBoard = { "LETS", "HAVE", "SOME", "FUN " };

	public JobTests()
	{
		// a new phone: the platform's store for Preferences, with nothing saved
		MauiApp.CreateBuilder();
		Preferences.Clear();
	}

	static List<Button> Buttons => Program.Views(Program.Page).OfType<Button>().ToList();
	static List<PhotoPuzzleTile> Tiles => Program.Views(Program.Page).OfType<PhotoPuzzleTile>().ToList();

	[Fact]
	public void StartOpensThePuzzleOnTheStartingBoard()
	{
		Program.Start(400, 700);

		Assert.IsType<PhotoPuzzlePage>(Program.Page);
		Assert.Equal(15, Tiles.Count);
		Assert.Equal(startingBoard, Rows());
		Assert.Equal(new[] { "Start Puzzle", "Check Words", "Set Puzzle Size" }, Buttons.Select(button => button.Text));
		Assert.Equal(new[] { true, false, true }, Buttons.Select(button => button.IsEnabled));
	}

	// the rows as the tiles stand on the screen, the empty cell a space
	static string[] Rows()
	{
		var tiles = Tiles;
		int size = (int)Math.Sqrt(tiles.Count + 1);
		var rows = Enumerable.Range(0, size).Select(row => new string(' ', size).ToCharArray()).ToArray();
		foreach (var tile in tiles)
		{
			var (row, col) = Program.Cell(tile);
			rows[row][col] = tile.let;
		}
		return rows.Select(row => new string(row)).ToArray();
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;
using Xunit;

namespace SlideZ;

// the jobs of SlideZ, driven as the host drives it; the app keeps state in static fields, so the tests run one at a time
public class JobTests
{
	/// <summary>
	/// The fixed board shown before a game; the last row is one letter short, which leaves the
	/// empty cell.
	/// </summary>
	static readonly string[] startingBoard = { "LETS", "HAVE", "SOME", "FUN " };
	/// <summary>
	/// The sheet the tile images are cut from: one 68-pixel square per letter, side by side from A.
	/// </summary>
	static readonly SKBitmap letters = SKBitmap.Decode(typeof(Program).Assembly.GetManifestResourceStream("SlideZ.Resources.Images.letters.png"));

	public JobTests()
	{
		// a new phone: the platform's store for Preferences, with nothing saved
		MauiApp.CreateBuilder();
		// CreateBuilder installs the store, so Clear has to come after it.
		Preferences.Clear();
	}

	static List<Button> Buttons => Program.Views(Program.Page).OfType<Button>().ToList();
	static List<PhotoPuzzleTile> Tiles => Program.Views(Program.Page).OfType<PhotoPuzzleTile>().ToList();
	static string Text => Program.Views(Program.Page).OfType<Label>().First().Text;

	[Fact]
	public void StartOpensThePuzzleOnTheStartingBoard()
	{
		Program.Start(400, 700);

		Assert.IsType<PhotoPuzzlePage>(Program.Page);
		// 4 x 4 is 16 cells, one of them empty.
		Assert.Equal(15, Tiles.Count);
		Assert.Equal(startingBoard, Rows());
		Assert.Equal(new[] { "Start Puzzle", "Check Words", "Set Puzzle Size" }, Buttons.Select(button => button.Text));
		Assert.Equal(new[] { true, false, true }, Buttons.Select(button => button.IsEnabled));
	}

	[Fact]
	public void StartPuzzleScramblesRandomWordsOfTheLists()
	{
		Program.Start(400, 700);
		Program.Input("Start Puzzle");

		string[] words = Original();
		Assert.All(words[..^1], word => Assert.Contains(word, List(4)));
		Assert.Contains(words[^1], List(3));
		// At least one tile stands off its starting cell, so the board was scrambled.
		Assert.Contains(Tiles, tile => Program.Cell(tile) != (tile.SRow, tile.SCol));
		Assert.All(Tiles, ShowsItsLetter);
		Assert.Equal("Stop Puzzle", Buttons[0].Text);
		Assert.False(Buttons[2].IsEnabled);
		Program.Wait(TimeSpan.FromSeconds(1));
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Text);
	}

	[Fact]
	public void TapSlidesTheTilesBetweenTowardTheEmptyCell()
	{
		Program.Start(400, 700);
		Program.Input("tap 3 0");
		Assert.Equal(startingBoard, Rows());

		Program.Input("Start Puzzle");
		var (row, col) = Empty();
		string[] rows = Rows();
		// This cell shares neither row nor column with the empty one, so the tap moves nothing;
		// for example, empty (3,3) taps (0,0).
		Program.Input($"tap {(row + 1) % 4} {(col + 1) % 4}");
		Assert.Equal(rows, Rows());

		// An end cell of the empty cell's row other than the empty one, so every tile between
		// slides.
		int end = col == 0 ? 3 : 0;
		rows[row] = Slid(rows[row], end);
		Program.Input($"tap {row} {end}");
		Assert.Equal(rows, Rows());

		// The empty cell is now at (row, end); this picks an end of its column other than itself.
		int top = row == 0 ? 3 : 0;
		string column = Slid(Column(end), top);
		Program.Input($"tap {top} {end}");
		Assert.Equal(column, Column(end));
	}

	[Fact]
	public void UndoingTheScrambleSolvesThePuzzle()
	{
		Program.Start(400, 700);
		var moves = Record();
		Program.Input("Start Puzzle");
		string words = string.Join("\n", Original()) + "\n";
		Program.Wait(TimeSpan.FromSeconds(1));
		// One real second on the game's stopwatch, so the next game reading 00:00:00 shows it was
		// reset.
		Thread.Sleep(1000);
		Undo(moves);

		Assert.IsType<CropPhotoPage>(Program.Page);
		Assert.Matches($"^Congrats, you solved it!\nThe original solution:\n{words}Your solution:\n{words}Solved in: \\d\\d:\\d\\d:\\d\\d\n\nPuzzles solved: 1\nPuzzles abandoned: 0$", Text);
		Assert.Equal(1, Preferences.Get("solved", 0));
		Program.Input("back");
		Assert.Equal("Start Puzzle", Buttons[0].Text);
		Assert.True(Buttons[2].IsEnabled);

		// the next game on the page is timed from zero; the stopwatch runs on the real clock
		Program.Input("Start Puzzle");
		Program.Wait(TimeSpan.FromSeconds(1));
		Assert.Equal("00:00:00", Text);
	}

	[Fact]
	public void CheckWordsShowsEachRowWithYesOrNo()
	{
		Program.Start(400, 700);
		Program.Input("Start Puzzle");
		// Check Words is enabled only while the empty cell is bottom-right; tap 3 0 moves it away,
		// and tap 3 3 brings it back.
		ToBottomRight();
		Assert.True(Buttons[1].IsEnabled);
		Program.Input("tap 3 0");
		Assert.False(Buttons[1].IsEnabled);
		Program.Input("tap 3 3");

		string expected = Checked();
		Program.Input("Check Words");
		Assert.IsType<CropPhotoPage>(Program.Page);
		Assert.Equal(expected, Text);
	}

	[Fact]
	public void QuitShowsTheSolutionCountsItAndOpensAFreshPuzzle()
	{
		Program.Start(400, 700);
		Program.Input("Start Puzzle");
		var game = Program.Page;
		string[] words = Original();
		Program.Input("Stop Puzzle");
		Assert.Equal("Quit this puzzle?", Text);
		Program.Input("Back to Puzzle");
		Assert.Same(game, Program.Page);
		Assert.Equal("Stop Puzzle", Buttons[0].Text);

		Program.Input("Stop Puzzle");
		Program.Input("Quit Puzzle");
		Assert.Equal("Quitting puzzle.\n\nHere's the original solution:\n" + string.Join("\n", words) + "\n", Text);
		Assert.Equal(1, Preferences.Get("unsolved", 0));
		// Long enough for the quit page to open a fresh puzzle.
		Program.Wait(TimeSpan.FromSeconds(6));
		Assert.IsType<PhotoPuzzlePage>(Program.Page);
		Assert.NotSame(game, Program.Page);
		Assert.Equal(startingBoard, Rows());
		Assert.Equal("Start Puzzle", Buttons[0].Text);
	}

	[Fact]
	public void SetPuzzleSizeSavesTheSizeAndOpensAPuzzleOfIt()
	{
		Program.Start(400, 700);
		Program.Input("Start Puzzle");
		// Clicked directly, since Input skips disabled buttons; the page must not change.
		Buttons[2].SendClicked();
		Assert.IsType<PhotoPuzzlePage>(Program.Page);

		// A fresh app, so no game is running and the size button is enabled.
		Program.Start(400, 700);
		var puzzle = Program.Page;
		Program.Input("Set Puzzle Size");
		Assert.Equal(new[] { true, false, false }, Program.Views(Program.Page).OfType<RadioButton>().Select(radio => radio.IsChecked));
		Program.Input("Cancel");
		Assert.Same(puzzle, Program.Page);

		Program.Input("Set Puzzle Size");
		Program.Input("5 x 5");
		Program.Input("Save");
		Assert.Equal(5, Preferences.Get("size", 0));
		// The puzzle of the new size opens after a delay.
		Program.Wait(TimeSpan.FromSeconds(4));
		// 5 x 5 is 25 cells, one of them empty.
		Assert.Equal(24, Tiles.Count);
		Assert.Equal(new[] { "THESE", "WORDS", "MAYBE", "BEING", "EASY " }, Rows());
	}

	[Fact]
	public void WideScreenLaysOutHorizontallyAndTallOneVertically()
	{
		Program.Start(900, 600);
		Assert.Equal(StackOrientation.Horizontal, Program.Views(Program.Page).OfType<StackLayout>().Single().Orientation);
		// The tile width is the shorter screen side over 4: 600 / 4 = 150 here, and 500 / 4 = 125
		// below.
		Assert.All(Tiles, tile => Assert.Equal(150, AbsoluteLayout.GetLayoutBounds(tile).Width));

		Program.Start(500, 800);
		Assert.Equal(StackOrientation.Vertical, Program.Views(Program.Page).OfType<StackLayout>().Single().Orientation);
		Assert.All(Tiles, tile => Assert.Equal(125, AbsoluteLayout.GetLayoutBounds(tile).Width));
	}

	// the saved size is read at start; its puzzle takes words of its lists, the last row one letter short,
	// tells found from not found for both lengths, and is solved when the scramble is undone
	[Theory]
	[InlineData(5, "THESE WORDS MAYBE BEING EASY ")]
	[InlineData(6, "CRAFTY PEOPLE LIKING SLIDEZ PUZZLE WORDS ")]
	public void EachSizeUsesAndChecksItsLists(int size, string startingWords)
	{
		// Saved before Start, since the size is read only when the app is created.
		Preferences.Set("size", size);
		Program.Start(400, 700);
		Assert.Equal(startingWords, string.Join(" ", Rows()));

		var moves = Record();
		Program.Input("Start Puzzle");
		string[] words = Original();
		Assert.All(words[..^1], word => Assert.Contains(word, List(size)));
		Assert.Contains(words[^1], List(size - 1));

		ToBottomRight();
		string expected = Checked();
		Program.Input("Check Words");
		Assert.Equal(expected, Text);
		Program.Input("back");
		Undo(moves);
		Assert.StartsWith("Congrats, you solved it!", Text);
	}

	// the rows as the tiles stand on the screen, the empty cell a space
	static string[] Rows()
	{
		var tiles = Tiles;
		// n * n - 1 tiles; for example, 15 + 1 = 16 gives 4.
		int size = (int)Math.Sqrt(tiles.Count + 1);
		var rows = Enumerable.Range(0, size).Select(row => new string(' ', size).ToCharArray()).ToArray();
		foreach (var tile in tiles)
		{
			var (row, col) = Program.Cell(tile);
			rows[row][col] = tile.let;
		}
		return rows.Select(row => new string(row)).ToArray();
	}

	static string Column(int col) => new(Rows().Select(row => row[col]).ToArray());

	static (int Row, int Col) Empty()
	{
		string[] rows = Rows();
		int row = Array.FindIndex(rows, line => line.Contains(' '));
		return (row, rows[row].IndexOf(' '));
	}

	// the line with its empty cell moved to index to, the letters between shifted toward where it was
	static string Slid(string line, int to) => line.Replace(" ", "").Insert(to, " ");

	// the words the puzzle was made of: the letters of the tiles at their starting places
	static string[] Original() => Tiles.GroupBy(tile => tile.SRow).OrderBy(row => row.Key)
		.Select(row => new string(row.OrderBy(tile => tile.SCol).Select(tile => tile.let).ToArray())).ToArray();

	// the list of words of this many letters
	static List<string> List(int letters)
	{
		// 3 gives Three and 6 gives Six; any other length is out of range.
		string name = new[] { "Three", "Four", "Five", "Six" }[letters - 3];
		using var reader = new StreamReader(typeof(Program).Assembly.GetManifestResourceStream($"SlideZ.Resources.Raw.{name}.txt")!);
		// The file is read as words of equal length with nothing between them.
		return reader.ReadToEnd().Chunk(letters).Select(word => new string(word)).ToList();
	}

	// what Check Words shows for the board: each row's word with Yes or No as its list says
	static string Checked() => string.Concat(Rows().Select(row => row.TrimEnd()).Select(word => word + (List(word.Length).Contains(word) ? " - Yes\n" : " - No\n")));

	// the tile's image is the cell of its letter in letters.png
	static void ShowsItsLetter(PhotoPuzzleTile tile)
	{
		var image = ((SKBitmapImageSource)((Image)tile.Content!).Source!).Bitmap!;
		// For example, 'C' starts at 2 * 68 = 136.
		int left = (tile.let - 'A') * 68;
		Assert.True(Enumerable.Range(0, 68 * 68).All(i => image.GetPixel(i % 68, i / 68) == letters.GetPixel(left + i % 68, i / 68)), $"tile {tile.let}");
	}

	// moves the empty cell up to the top row, along it to the right, then down to the bottom-right
	static void ToBottomRight()
	{
		int last = Rows().Length - 1;
		// Up the empty cell's column to row 0, then along the top row to the last column, then
		// down to the bottom.
		Program.Input($"tap 0 {Empty().Col}");
		Program.Input($"tap 0 {last}");
		Program.Input($"tap {last} {last}");
	}

	// the tiles in the order that they move, seen as their layout bounds are set
	static List<PhotoPuzzleTile> Record()
	{
		var moves = new List<PhotoPuzzleTile>();
		// Subscribed before Start Puzzle, so the scramble's moves are recorded too; each
		// layout-bounds change counts as one move.
		foreach (var tile in Tiles)
			tile.PropertyChanged += (sender, args) => moves.Add(tile);
		return moves;
	}

	// taps each move back, the last first
	static void Undo(List<PhotoPuzzleTile> moves)
	{
		for (int i = moves.Count - 1; i >= 0; i--)
		{
			// The tile now stands where the empty cell was, and tapping it slides it back.
			var (row, col) = Program.Cell(moves[i]);
			Program.Input($"tap {row} {col}");
		}
	}
}

// the Android host's part, on the MAUI stand-in: it starts the app, gives the current page a phone-sized screen,
// runs the timers in real time, takes input lines and after each prints the page and writes screen.png
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;

namespace SlideZ;

public static class Program
{
	static Window window = null!;
	static Rect screen;
	static Page? shown;

	public static ContentPage Page => (ContentPage)((Shell)window.Page).CurrentPage;

	public static void Main()
	{
		Start(400, 700);
		var lines = new BlockingCollection<string>();
		Task.Run(() =>
		{
			for (string? line; (line = Console.ReadLine()) != null;)
				lines.Add(line);
			lines.CompleteAdding();
		});
		var clock = Stopwatch.StartNew();
		Print();
		while (!lines.IsCompleted)
		{
			if (lines.TryTake(out var line, 100))
			{
				Input(line);
				Print();
			}
			Wait(clock.Elapsed);
			clock.Restart();
		}
	}

	// starts the app as MainApplication does and opens its window on a screen of this size
	public static void Start(double width, double height)
	{
		MauiProgram.CreateMauiApp();
		window = ((IApplication)Application.Current!).CreateWindow(null);
		screen = new Rect(0, 0, width, height);
		shown = null;
		Show();
	}

	// a page that has come up gets the screen
	static void Show()
	{
		if (Page == shown)
			return;
		shown = Page;
		Page.Content?.Layout(screen);
	}

	// lets time pass: the timers run, and a page they bring up gets the screen
	public static void Wait(TimeSpan time)
	{
		Dispatcher.RunTimers(time);
		Show();
	}

	// the text of a button or radio button presses it, "tap R C" taps the tile at row R, column C, "back" goes back
	public static void Input(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var pressed = Views(Page).FirstOrDefault(view => view is Button button && button.Text == line || view is RadioButton radio && Equals(radio.Content, line));
		if (line == "back")
			Page.Navigation.PopAsync();
		else if (words is ["tap", var row, var col] && int.TryParse(row, out int r) && int.TryParse(col, out int c))
			Tap(r, c);
		else if (pressed is Button { IsEnabled: true } button)
			button.SendClicked();
		else if (pressed is RadioButton radio)
			radio.IsChecked = true;
		Show();
	}

	// taps the tile whose layout bounds stand at this row and column
	static void Tap(int row, int col)
	{
		var tile = Views(Page).FirstOrDefault(view => view.GestureRecognizers.Count > 0 && Cell(view) == (row, col));
		var tap = tile?.GestureRecognizers[0];
		tap?.Command?.Execute(tap.CommandParameter!);
	}

	public static (int Row, int Col) Cell(View tile)
	{
		var bounds = AbsoluteLayout.GetLayoutBounds(tile);
		return ((int)Math.Round(bounds.Y / bounds.Height), (int)Math.Round(bounds.X / bounds.Width));
	}

	// the views of a page or view, depth first
	public static IEnumerable<View> Views(Element element)
	{
		var children = element switch
		{
			ContentPage page => [page.Content],
			ContentView view => [view.Content],
			Layout layout => layout.Children.Cast<View?>(),
			_ => []
		};
		foreach (var child in children.OfType<View>())
		{
			yield return child;
			foreach (var view in Views(child))
				yield return view;
		}
	}

	// the page's title, labels, buttons (disabled ones marked) and radio buttons (checked ones marked); the board in screen.png
	static void Print()
	{
		Console.WriteLine($"== {Page.Title}");
		foreach (var view in Views(Page))
		{
			if (view is Label label)
				Console.WriteLine(label.Text);
			else if (view is Button button)
				Console.WriteLine($"[{button.Text}]" + (button.IsEnabled ? "" : " (disabled)"));
			else if (view is RadioButton radio)
				Console.WriteLine((radio.IsChecked ? "(x) " : "( ) ") + radio.Content);
		}
		var board = Views(Page).OfType<AbsoluteLayout>().FirstOrDefault();
		if (board == null)
			return;
		using var bitmap = new SKBitmap((int)board.WidthRequest, (int)board.HeightRequest);
		using (var canvas = new SKCanvas(bitmap))
		{
			canvas.Clear(SKColors.Black);
			foreach (ContentView tile in board.Children)
			{
				var bounds = AbsoluteLayout.GetLayoutBounds(tile);
				bounds = bounds.Inflate(-tile.Padding.Left, -tile.Padding.Left);
				var image = (SKBitmapImageSource)((Image)tile.Content!).Source!;
				canvas.DrawBitmap(image.Bitmap, new SKRect((float)bounds.Left, (float)bounds.Top, (float)bounds.Right, (float)bounds.Bottom));
			}
		}
		using var file = File.Create("screen.png");
		bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
	}
}

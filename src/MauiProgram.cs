using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using SkiaSharp.Views.Maui.Controls.Hosting;

namespace SlideZ;

public static class MauiProgram
{
	public static int sz;    // the size of the puzzle (4 to 6), saved by the size selection page

	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.UseSkiaSharp();

		// With no size saved yet, the puzzle starts at 4, the smallest of 4 to 6.
		sz = Preferences.Default.Get("size", 4);
		return builder.Build();
	}
}

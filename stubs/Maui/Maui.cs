// stand-in for MAUI: the small parts of Microsoft.Maui, its hosting and SkiaSharp.Views.Maui that SlideZ names
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using SkiaSharp;

namespace Microsoft.Maui
{
	public interface IView
	{
	}

	public interface IActivationState
	{
	}

	// how the host asks the application for its window
	public interface IApplication
	{
		Window CreateWindow(IActivationState? activationState);
	}

	public readonly struct Thickness(double uniformSize)
	{
		public double Left { get; } = uniformSize;
	}
}

namespace Microsoft.Maui.Hosting
{
	public class MauiApp
	{
		// as a phone's platform does, Preferences get their store: here one in memory, for the process
		static MauiApp() => typeof(Preferences).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [new MemoryPreferences()]);

		internal MauiApp()
		{
		}

		public static MauiAppBuilder CreateBuilder() => new();
	}

	public class MauiAppBuilder
	{
		internal Func<Application>? createApplication;

		// makes the application, which becomes Application.Current
		public MauiApp Build()
		{
			// Here Build creates the application at once; in MAUI the platform creates it from the
			// registered services later.
			createApplication?.Invoke();
			return new MauiApp();
		}
	}

	class MemoryPreferences : IPreferences
	{
		readonly Dictionary<string, object?> values = new();

		public bool ContainsKey(string key, string? sharedName = null) => values.ContainsKey(key);
		public void Remove(string key, string? sharedName = null) => values.Remove(key);
		public void Clear(string? sharedName = null) => values.Clear();
		public void Set<T>(string key, T value, string? sharedName = null) => values[key] = value;
		public T Get<T>(string key, T defaultValue, string? sharedName = null) => values.TryGetValue(key, out var value) ? (T)value! : defaultValue;
	}
}

namespace Microsoft.Maui.Controls.Hosting
{
	public static class AppHostBuilderExtensions
	{
		public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : Application, new()
		{
			builder.createApplication = () => new TApp();
			return builder;
		}
	}
}

namespace Microsoft.Maui.Controls.Shapes
{
	// named only in a using line
	class Shape
	{
	}
}

namespace SkiaSharp.Views.Maui
{
	// named only in a using line
	class SKImageSource
	{
	}
}

namespace SkiaSharp.Views.Maui.Controls
{
	public class SKBitmapImageSource : ImageSource
	{
		public SKBitmap? Bitmap { get; set; }

		public static implicit operator SKBitmapImageSource(SKBitmap bitmap) => new() { Bitmap = bitmap };
	}
}

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
	public static class AppHostBuilderExtensions
	{
		// nothing to register here
		public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
	}
}

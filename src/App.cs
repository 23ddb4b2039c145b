using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace SlideZ;

/// <summary>
/// MauiProgram registers this type, so the platform creates it.
/// </summary>
public class App : Application
{
	// the window holds the shell, whose one page is the puzzle
	protected override Window CreateWindow(IActivationState? activationState) => new Window(new AppShell());
}

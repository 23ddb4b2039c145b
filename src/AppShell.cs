/*
 * Builds the app's shell, whose only item is the puzzle page.
 */
using Microsoft.Maui.Controls;

namespace SlideZ;

public class AppShell : Shell
{
	public AppShell()
	{
		Items.Add(new PhotoPuzzlePage());
	}
}

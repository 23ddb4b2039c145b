/*
 * A grid tile that keeps its starting row and column alongside its current position and shows one
 * image inside a one-unit border.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace SlideZ;

class PhotoPuzzleTile : ContentView
{
	public int Row { get; set; }
	public int Col { get; set; }
	public int SRow;
	public int SCol;
	public char let;
	public PhotoPuzzleTile(int row, int col)
	{
		// SRow and SCol begin as copies of the starting position.
		Row = SRow = row;
		Col = SCol = col;
	}
	public void SetImage(ImageSource imageSource)
	{
        this.Padding = new Thickness(1);
        // Set the image as the content of the ContentView
        Content = new Image { Source = imageSource};
	}
	public void Invalidate()
	{
		InvalidateMeasure();
	}
}

/*
 * Lets the player pick one of three puzzle sizes, preselected from PhotoPuzzlePage.sz3. Saving
 * stores the index plus four in preferences and MauiProgram.sz, then removes the old puzzle page.
 * Four seconds later it pushes a new puzzle page and removes itself.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace SlideZ;

public partial class RotatePhotoPage : ContentPage
{
	public static RotatePhotoPage? rpp;
	IDispatcherTimer? timer2;
	public RotatePhotoPage()
    {
		InitializeComponent();
        rpp = this;
        timer2 = Dispatcher.CreateTimer();
        timer2.Interval = TimeSpan.FromSeconds(4.0); //4.0 seconds
        timer2.IsRepeating = true;
        timer2.Tick += (s, e) => tickPassed2();
        // Any value other than 0 or 1 selects the third button.
        switch(PhotoPuzzlePage.sz3)
        {
            case 0: rbtn1.IsChecked = true; break;
            case 1: rbtn2.IsChecked = true; break;
            default: rbtn3.IsChecked = true; break;
        }
    }
    private void OnResetClicked(object? sender, EventArgs args)
    {
       Navigation.RemovePage(rpp!);
    }

    private void OnSaveClicked(object? sender, EventArgs args)
    {
        label1.Text = "Saving Puzzle Size...";
        int size = 0;
        if(rbtn2.IsChecked) size = 1;
        else if(rbtn3.IsChecked) size = 2;
        PhotoPuzzlePage.sz3 = size;
        // Example: the third button gives index 2, which is stored as size 6.
        size += 4;
        Preferences.Default.Set("size", size);
        MauiProgram.sz = size;
        Navigation.RemovePage(PhotoPuzzlePage.ppp!);
        timer2!.Start();
    }
    public void tickPassed2()
    {
        // Stopping the repeating timer first ensures only one new puzzle page is pushed.
        timer2!.Stop();
        Navigation.PushAsync(new PhotoPuzzlePage());
        Navigation.RemovePage(rpp!);
    }
}

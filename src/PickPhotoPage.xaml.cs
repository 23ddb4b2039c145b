/*
 * Handles quitting a puzzle by counting it as unsolved in preferences, removing the puzzle page
 * and showing the passed message. After a six-second timer it replaces itself with a fresh puzzle
 * page, while the other button simply pops back.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace SlideZ;

public partial class PickPhotoPage : ContentPage
{
    public static PickPhotoPage? pp;
    IDispatcherTimer? timer4;
    string? s;
    public PickPhotoPage(string st)
    {
		InitializeComponent();
        pp = this;
        s = st;
        timer4 = Dispatcher.CreateTimer();
        timer4.Interval = TimeSpan.FromSeconds(6.0); //6.0 seconds
        timer4.IsRepeating = true;
        timer4.Tick += (s, e) => TickPassed4();
    }

    private async void OnQuitClicked(object? sender, EventArgs args)
    {
        PhotoPuzzlePage.sz2++;
        PhotoPuzzlePage.timer!.Start();
        // Disabling both buttons stops a second quit from counting again during the delay.
        btn0.IsEnabled = false;
        btn1.IsEnabled = false;
        label1.Text = s;
        // With the default 0, the first quit stores 1.
        int pc = Preferences.Default.Get("unsolved", 0);
        pc ++;
        Preferences.Default.Set("unsolved", pc);
        Navigation.RemovePage(PhotoPuzzlePage.ppp!);
        timer4!.Start();
    }
    
    private async void OnBtn0Clicked(object? sender, EventArgs args) 
    {
        await Navigation.PopAsync();
    }

    public void TickPassed4()
    {
        // The timer repeats, so stopping it first makes the replacement happen only once.
        timer4!.Stop();
        Navigation.PushAsync(new PhotoPuzzlePage());
        Navigation.RemovePage(pp!);
    }
}

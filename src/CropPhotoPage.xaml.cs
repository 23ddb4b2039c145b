using Microsoft.Maui.Controls;

namespace SlideZ;

// shows the result of a puzzle: the congratulations, or each row's word with Yes or No
public partial class CropPhotoPage : ContentPage
{
    public CropPhotoPage(string content)
    {
		// InitializeComponent creates label1, so it must run before the text is set.
		InitializeComponent();
        label1.Text = content;
    }
}

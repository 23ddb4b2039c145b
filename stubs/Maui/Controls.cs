// stand-in for MAUI: the pages, views and layouts of Microsoft.Maui.Controls that SlideZ uses, plainly
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public class BindableObject : INotifyPropertyChanged
{
	public IDispatcher Dispatcher => Dispatching.Dispatcher.GetForCurrentThread()!;

	// raised here only for the layout bounds that AbsoluteLayout sets
	public event PropertyChangedEventHandler? PropertyChanged;

	internal void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

public class Element : BindableObject
{
	public Element? Parent { get; internal set; }
}

public class VisualElement : Element
{
	public bool IsEnabled { get; set; } = true;
	public double Width { get; private set; } = -1;
	public double Height { get; private set; } = -1;
	public double WidthRequest { get; set; } = -1;
	public double HeightRequest { get; set; } = -1;
	public event EventHandler? SizeChanged;

	// the host gives the view its place on the screen; a new size raises SizeChanged
	public void Layout(Rect bounds)
	{
		// Only the size of bounds is kept here; MAUI's Layout also stores the position, which it
		// exposes as X and Y.
		if (bounds.Width == Width && bounds.Height == Height)
			return;
		Width = bounds.Width;
		Height = bounds.Height;
		SizeChanged?.Invoke(this, EventArgs.Empty);
	}

	// there is no measure pass here
	public void InvalidateMeasure()
	{
	}
}

public class View : VisualElement, IView
{
	internal Rect layoutBounds;
	public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
}

public class Page : VisualElement
{
	public string Title { get; set; } = "";
	public INavigation Navigation { get; internal set; } = null!;
}

public class ContentPage : Page
{
	public View? Content { get; set; }
}

public class ContentView : View
{
	public View? Content { get; set; }
	public Thickness Padding { get; set; }
}

public class Label : View
{
	public string Text { get; set; } = "";
}

public class Button : View
{
	public string Text { get; set; } = "";
	public event EventHandler? Clicked;

	/// <summary>
	/// This stub raises Clicked even when IsEnabled is false, unlike MAUI, where a disabled button
	/// does not raise Clicked.
	/// </summary>
	public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
}

public class RadioButton : View
{
	bool isChecked;
	public object? Content { get; set; }
	public string? GroupName { get; set; }

	public bool IsChecked
	{
		get => isChecked;
		set
		{
			// No CheckedChanged event is raised here, unlike MAUI's RadioButton.
			isChecked = value;
			// checking one unchecks the others of its group
			if (value && Parent is Layout layout)
				foreach (var other in layout.Children.OfType<RadioButton>().Where(other => other != this && other.GroupName == GroupName))
					other.IsChecked = false;
		}
	}
}

public abstract class ImageSource
{
}

public class Image : View
{
	public ImageSource? Source { get; set; }
}

public class Command(Action<object> execute)
{
	public void Execute(object parameter) => execute(parameter);
}

public class TapGestureRecognizer
{
	public Command? Command { get; set; }
	public object? CommandParameter { get; set; }
}

public class Layout : View
{
	public Layout() => Children = new Added<IView>(child => ((Element)child).Parent = this);
	public IList<IView> Children { get; }
}

public enum StackOrientation { Vertical, Horizontal }

public class StackLayout : Layout
{
	public StackOrientation Orientation { get; set; }
}

public class Grid : Layout
{
}

public class AbsoluteLayout : Layout
{
	public static Rect GetLayoutBounds(BindableObject bindable) => ((View)bindable).layoutBounds;

	public static void SetLayoutBounds(BindableObject bindable, Rect bounds)
	{
		((View)bindable).layoutBounds = bounds;
		// This stub raises PropertyChanged even when the bounds are unchanged, whereas MAUI raises
		// it only when a bindable property's value changes.
		bindable.OnPropertyChanged("LayoutBounds");
	}
}

/// <summary>
/// This stub's LayoutTo leaves the view's bounds as they were, whereas MAUI animates the view to
/// the given bounds.
/// </summary>
public static class ViewExtensions
{
	// no animation here: it completes at once
	public static Task<bool> LayoutTo(this VisualElement view, Rect bounds, uint length = 250) => Task.FromResult(true);
}

public interface INavigation
{
	Task PushAsync(Page page);
	Task<Page?> PopAsync();
	void RemovePage(Page page);
}

// the shell's navigation is a stack of pages, the first one its item's
public class Shell : Page, INavigation
{
	readonly List<Page> pages = new();

	public Shell() => Items = new Added<ShellItem>(item => ((INavigation)this).PushAsync(item.Page));
	public IList<ShellItem> Items { get; }
	public Page CurrentPage => pages[^1];

	Task INavigation.PushAsync(Page page)
	{
		page.Navigation = this;
		pages.Add(page);
		return Task.CompletedTask;
	}

	Task<Page?> INavigation.PopAsync()
	{
		if (pages.Count < 2)
			return Task.FromResult<Page?>(null);
		var page = pages[^1];
		pages.Remove(page);
		return Task.FromResult<Page?>(page);
	}

	void INavigation.RemovePage(Page page) => pages.Remove(page);
}

public class ShellItem
{
	internal Page Page = null!;

	public static implicit operator ShellItem(ContentPage page) => new() { Page = page };
}

public class Application : Element, IApplication
{
	public Application() => Current = this;
	public static Application? Current { get; private set; }

	protected virtual Window CreateWindow(IActivationState? activationState) => throw new NotImplementedException();

	Window IApplication.CreateWindow(IActivationState? activationState) => CreateWindow(activationState);
}

public class Window(Page page)
{
	public Page Page { get; } = page;
}

// a list that tells its owner of each item added
class Added<T>(Action<T> added) : Collection<T>
{
	protected override void InsertItem(int index, T item)
	{
		base.InsertItem(index, item);
		added(item);
	}
}

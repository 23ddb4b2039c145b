// stand-in for MAUI: builds a page from its xaml at run time
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls.Xaml;

public static class Extensions
{
	static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2009/xaml";

	public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml) where TXaml : Element
	{
		Fill(view, XDocument.Parse(xaml).Root!, view);
		return view;
	}

	// sets what the stand-in has (x:Name fields, events, text properties) and adds the child elements;
	// the rest (colours, margins, fonts, Grid.*, Shell.*, resources) is left out
	static void Fill(object element, XElement xml, Element page)
	{
		var type = element.GetType();
		// Only string-typed properties are set here; MAUI converts attribute text for other types
		// too.
		foreach (var attribute in xml.Attributes())
		{
			string name = attribute.Name.LocalName;
			if (attribute.Name == x + "Name")
				page.GetType().GetField(attribute.Value, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(page, element);
			else if (attribute.Name.Namespace != XNamespace.None)
				continue;
			else if (type.GetEvent(name) is EventInfo handler)
				handler.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType!, page, attribute.Value));
			else if (type.GetProperty(name) is { CanWrite: true } property && property.PropertyType.IsAssignableFrom(typeof(string)))
				property.SetValue(element, attribute.Value);
		}
		foreach (var child in xml.Elements().Where(child => !child.Name.LocalName.Contains('.')))
		{
			var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Microsoft.Maui.Controls." + child.Name.LocalName)!)!;
			Fill(view, child, page);
			if (element is Layout layout)
				layout.Children.Add(view);
			else
				type.GetProperty("Content")!.SetValue(element, view);
		}
	}
}

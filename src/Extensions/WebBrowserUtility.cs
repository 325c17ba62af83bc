/*
 * Attached string property, BindableSource, that lets a binding drive a WebBrowser's Uri-typed
 * Source by converting each new string in its change callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace OblaVik.Extensions
{
	public static class WebBrowserUtility
	{
		public static readonly DependencyProperty BindableSourceProperty =
			 DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility),
				 new UIPropertyMetadata(null, BindableSourcePropertyChanged));

		public static string GetBindableSource(DependencyObject obj)
		{
			return (string) obj.GetValue(BindableSourceProperty);
		}

		public static void SetBindableSource(DependencyObject obj, string value)
		{
			obj.SetValue(BindableSourceProperty, value);
		}

		/// <summary>
		/// Objects that are not a WebBrowser are ignored. Null or empty text clears Source, and any
		/// other text must be an absolute URI, or new Uri throws.
		/// </summary>
		public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var browser = o as WebBrowser;
			if (browser != null)
			{
				string uri = e.NewValue as string;
				browser.Source = String.IsNullOrEmpty(uri) ? null : new Uri(uri);
			}
		}
	}
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace OblaVik.Controls.HardCoded
{
	/// <summary>
	/// A ListBox whose rows fade in when they appear.
	/// </summary>
	public class FadingListBox : ListBox
	{
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);

			(element as UIElement).BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(400)));
		} //PrepareContainerForItemOverride()
	} //class
} //namespace

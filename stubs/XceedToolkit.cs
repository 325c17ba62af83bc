// Small stand-in for the Extended WPF Toolkit (namespace Xceed.Wpf.Toolkit), which no registry here
// serves. Only what OblaVik uses: IntegerUpDown, a number box built in code from a TextBox and two
// RepeatButtons, with a two-way bindable Value kept between Minimum and Maximum.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : UserControl
    {
        #region Fields

        private readonly TextBox textBox = new TextBox()
        {
            BorderThickness = new Thickness(0),
            VerticalContentAlignment = VerticalAlignment.Center
        };

        #endregion

        #region Constructor

        public IntegerUpDown()
        {
            var up = new RepeatButton() { Content = "\u25B2", FontSize = 7, Padding = new Thickness(3, 0, 3, 0) };
            var down = new RepeatButton() { Content = "\u25BC", FontSize = 7, Padding = new Thickness(3, 0, 3, 0) };
            up.Click += (s, e) => Step(Increment);
            down.Click += (s, e) => Step(-Increment);

            // Typed text becomes the Value on Return or when the box loses the focus.
            textBox.LostKeyboardFocus += (s, e) => ReadText();
            // Only Return and the arrow keys are handled, and the mouse wheel does not spin the
            // value in this stub, unlike the toolkit's IntegerUpDown.
            textBox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Return) ReadText();
                else if (e.Key == Key.Up) Step(Increment);
                else if (e.Key == Key.Down) Step(-Increment);
                else return;
                e.Handled = true;
            };

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(textBox, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            grid.Children.Add(textBox);
            grid.Children.Add(up);
            grid.Children.Add(down);

            BorderThickness = new Thickness(1);
            BorderBrush = SystemColors.ControlDarkBrush;
            Content = grid;
        }

        #endregion

        #region Properties

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Minimum and Maximum are plain ints in this stub, defaulting to the full int range; in
        /// the toolkit they are nullable ints.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(IntegerUpDown),
            new PropertyMetadata(int.MinValue, (d, e) => d.CoerceValue(ValueProperty)));

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(IntegerUpDown),
            new PropertyMetadata(int.MaxValue, (d, e) => d.CoerceValue(ValueProperty)));

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(1));

        public int Increment
        {
            get { return (int)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        #endregion

        #region Events

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        /// <summary>
        /// Raised with the old and the new Value (null when the box is emptied).
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        #endregion

        #region Private Methods

        private static object CoerceValue(DependencyObject d, object value)
        {
            var upDown = (IntegerUpDown)d;
            if (value == null) return null;
            return Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, (int)value));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (IntegerUpDown)d;
            upDown.ShowValue();
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private void Step(int by)
        {
            long next = (long)(Value ?? 0) + by;
            Value = (int)Math.Max(Minimum, Math.Min(Maximum, next));
        }

        private void ReadText()
        {
            int number;
            if (textBox.Text.Trim().Length == 0) Value = null;
            else if (int.TryParse(textBox.Text.Trim(), out number)) Value = number;
            // Text that is no number, or a number that was coerced, shows the Value again.
            ShowValue();
        }

        private void ShowValue()
        {
            textBox.Text = Value.HasValue ? Value.Value.ToString() : "";
        }

        #endregion
    }
}

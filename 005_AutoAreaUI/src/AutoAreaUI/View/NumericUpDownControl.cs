using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace AutoAreaUI.View
{
    /// <summary>
    /// A number box with up and down buttons: NumberText (two-way bindable) steps by Step within
    /// Minimum..Maximum, shown with DecimalPlaces decimals.
    /// </summary>
    public class NumericUpDownControl : UserControl
    {
        public static readonly DependencyProperty NumberTextProperty = DependencyProperty.Register(nameof(NumberText), typeof(string),
            typeof(NumericUpDownControl), new FrameworkPropertyMetadata("0", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string NumberText
        {
            get => (string)GetValue(NumberTextProperty);
            set => SetValue(NumberTextProperty, value);
        }

        public double Step { get; set; } = 1;

        public double Minimum { get; set; }

        public double Maximum { get; set; } = 100;

        public int DecimalPlaces { get; set; }

        public NumericUpDownControl()
        {
            var text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            text.SetBinding(TextBox.TextProperty, new Binding(nameof(NumberText)) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var up = new RepeatButton { Content = "▲", FontSize = 7 };
            up.Click += (s, e) => Change(Step);
            var down = new RepeatButton { Content = "▼", FontSize = 7 };
            down.Click += (s, e) => Change(-Step);
            var buttons = new UniformGrid { Rows = 2, Children = { up, down } };
            DockPanel.SetDock(buttons, Dock.Right);
            Content = new DockPanel { Children = { buttons, text } };
        }

        private void Change(double step)
        {
            double.TryParse(NumberText, NumberStyles.Float, CultureInfo.CurrentCulture, out double value);
            value = Math.Max(Minimum, Math.Min(Maximum, Math.Round(value + step, DecimalPlaces)));
            NumberText = value.ToString("F" + DecimalPlaces, CultureInfo.CurrentCulture);
        }
    }
}

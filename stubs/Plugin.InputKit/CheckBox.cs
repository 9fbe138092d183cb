// Stand-in for the Plugin.InputKit package: a check box with a caption, whose state flows back
// to its binding and runs CheckChangedCommand after each change.
using System.Windows.Input;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class CheckBox : View
    {
        public enum CheckType { Box }

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).CheckChangedCommand?.Execute(null));

        public static readonly BindableProperty CheckChangedCommandProperty = BindableProperty.Create(nameof(CheckChangedCommand), typeof(ICommand), typeof(CheckBox));

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public ICommand CheckChangedCommand
        {
            get => (ICommand)GetValue(CheckChangedCommandProperty);
            set => SetValue(CheckChangedCommandProperty, value);
        }

        /// <summary>
        /// Text and the styling members are plain properties here, where InputKit makes them
        /// bindable.
        /// </summary>
        public string Text { get; set; }
        public double TextFontSize { get; set; }
        public Color TextColor { get; set; }
        public CheckType Type { get; set; }
        public Color Color { get; set; }
    }
}

// Stands in for Plugin.InputKit (Plugin.InputKit.Shared.Controls.RadioButtonGroupView): a stack of views whose
// RadioButtons form one choice; SelectedIndex counts the RadioButtons only, and a change runs SelectedItemChangedCommand.
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    /// <summary>
    /// InputKit's group also has SelectedItem and a SelectedItemChanged event. This stub keeps only
    /// the index and the command.
    /// </summary>
    public class RadioButtonGroupView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadioButtonGroupView), -1, BindingMode.TwoWay, propertyChanged: OnSelectedIndexChanged);
        public static readonly BindableProperty SelectedItemChangedCommandProperty = BindableProperty.Create(nameof(SelectedItemChangedCommand), typeof(ICommand), typeof(RadioButtonGroupView), null);

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public ICommand SelectedItemChangedCommand
        {
            get => (ICommand)GetValue(SelectedItemChangedCommandProperty);
            set => SetValue(SelectedItemChangedCommandProperty, value);
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is RadioButton radio)
            {
                radio.PropertyChanged += Radio_PropertyChanged;
                if (radio.IsChecked)
                {
                    Select(radio);
                }
                else if (RadioButtons().IndexOf(radio) == SelectedIndex)
                {
                    radio.IsChecked = true;
                }
            }
        }

        protected override void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            base.OnChildRemoved(child, oldLogicalIndex);
            if (child is RadioButton radio)
            {
                radio.PropertyChanged -= Radio_PropertyChanged;
            }
        }

        private System.Collections.Generic.List<RadioButton> RadioButtons() => Children.OfType<RadioButton>().ToList();

        private void Radio_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == RadioButton.IsCheckedProperty.PropertyName && ((RadioButton)sender).IsChecked)
            {
                Select((RadioButton)sender);
            }
        }

        private void Select(RadioButton radio)
        {
            var radios = RadioButtons();
            foreach (var other in radios.Where(r => r != radio))
            {
                other.IsChecked = false;
            }

            var index = radios.IndexOf(radio);
            if (index == SelectedIndex)
            {
                return;
            }

            SelectedIndex = index;
            if (SelectedItemChangedCommand?.CanExecute(null) == true)
            {
                SelectedItemChangedCommand.Execute(null);
            }
        }

        private static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var group = (RadioButtonGroupView)bindable;
            var radios = group.RadioButtons();
            var index = (int)newValue;
            for (var i = 0; i < radios.Count; i++)
            {
                radios[i].IsChecked = i == index;
            }
        }
    }
}

// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit): its message box and a child window
// shown inside the main window while its WindowState is Open.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public enum WindowState
    {
        Closed,
        Open
    }

    /// <summary>
    /// Hands on to the WPF message box.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // Shows the WPF system message box, not the toolkit's own styled message window.
            return System.Windows.MessageBox.Show(messageText, caption, button, icon);
        }
    }

    /// <summary>
    /// A captioned panel with a close button, visible while Open.
    /// </summary>
    public class ChildWindow : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(ChildWindow));

        public static readonly DependencyProperty WindowStateProperty =
            DependencyProperty.Register("WindowState", typeof(WindowState), typeof(ChildWindow),
                new FrameworkPropertyMetadata(WindowState.Closed, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnWindowStateChanged));

        private static readonly ControlTemplate DefaultTemplate = (ControlTemplate)XamlReader.Parse(
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' TargetType='ContentControl'>" +
            "<Border Background='{x:Static SystemColors.WindowBrush}' BorderBrush='{x:Static SystemColors.ActiveBorderBrush}' BorderThickness='1' Padding='8'>" +
            "<DockPanel><DockPanel DockPanel.Dock='Top'><Button x:Name='PART_Close' DockPanel.Dock='Right' Content='X' />" +
            "<TextBlock FontWeight='Bold' Text='{Binding Caption, RelativeSource={RelativeSource TemplatedParent}}' /></DockPanel>" +
            "<ContentPresenter /></DockPanel></Border></ControlTemplate>");

        /// <summary>
        /// Shown as a plain panel in its layout slot, without the dragging or the modal overlay of
        /// the toolkit's child window.
        /// </summary>
        public ChildWindow()
        {
            Visibility = Visibility.Collapsed;
            Template = DefaultTemplate;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var close = GetTemplateChild("PART_Close") as Button;
            if (close != null) close.Click += (s, e) => WindowState = WindowState.Closed;
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }

        private static void OnWindowStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChildWindow)d).Visibility = (WindowState)e.NewValue == WindowState.Open ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}

/*
 * Builds the viewers for downloaded content in code: a web browser for html and pdf, and a media
 * element with play and pause for audio and video. Each takes its view model's ContentSource,
 * which must be an absolute URI or the Uri constructor throws, and starts loading it at
 * construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Library.ViewModels;

namespace Intel.OBRORIO.Library.Views
{
    /// <summary>
    /// A viewer of downloaded content; KillContent releases it before the viewer closes.
    /// </summary>
    public interface IContentView : IView
    {
        void KillContent();
    }

    /// <summary>
    /// Shows an html page in the web browser control.
    /// </summary>
    public class WPFWebContentView : UserControl, IContentView
    {
        private readonly WebBrowser _browser = new WebBrowser();

        public WPFWebContentView(IContentViewModel viewModel)
        {
            ViewModel = viewModel;
            Content = _browser;
            _browser.Navigate(new Uri(viewModel.ContentSource));
        }

        public IViewModel ViewModel
        {
            get { return (IContentViewModel)DataContext; }
            set { DataContext = value; }
        }

        public void KillContent()
        {
            // After this the browser is disposed, and the view cannot show content again.
            _browser.Dispose();
        }
    }

    /// <summary>
    /// Shows a pdf through the web browser control's pdf viewer.
    /// </summary>
    public class PDFContentView : WPFWebContentView
    {
        /// <summary>
        /// Adds nothing to its base, so any difference between pdf and html handling rests on the
        /// browser control.
        /// </summary>
        public PDFContentView(IContentViewModel viewModel)
            : base(viewModel)
        {
        }
    }

    /// <summary>
    /// Plays audio or video, with play and pause.
    /// </summary>
    public class MediaView : UserControl, IContentView
    {
        /// <summary>
        /// Manual loading lets Play, Pause and Stop drive playback from code; the element does not
        /// start by itself.
        /// </summary>
        private readonly MediaElement _media = new MediaElement { LoadedBehavior = MediaState.Manual };

        public MediaView(IContentViewModel viewModel)
        {
            ViewModel = viewModel;
            var play = new Button { Content = "Play" };
            play.Click += (s, e) => _media.Play();
            var pause = new Button { Content = "Pause" };
            pause.Click += (s, e) => _media.Pause();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            buttons.Children.Add(play);
            buttons.Children.Add(pause);
            var panel = new DockPanel();
            // The buttons are docked at the bottom and added first, so the media, added last,
            // fills the remaining space.
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(_media);
            Content = panel;
            _media.Source = new Uri(viewModel.ContentSource);
            // Playback starts on Loaded, which can fire again if the view is put back into the
            // visual tree.
            Loaded += (s, e) => _media.Play();
        }

        public IViewModel ViewModel
        {
            get { return (IContentViewModel)DataContext; }
            set { DataContext = value; }
        }

        public void KillContent()
        {
            // Stops playback, then closes the media so that the opened source is released.
            _media.Stop();
            _media.Close();
        }
    }
}

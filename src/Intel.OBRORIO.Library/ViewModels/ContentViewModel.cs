/*
 * Holds the full path of a content file for a content view. A source that already contains the
 * content folder path is kept as is, and any other source is joined to that folder, e.g.
 * "book\index.html" becomes the content folder plus "\book\index.html".
 */
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Library.Views;
using System.IO;

namespace Intel.OBRORIO.Library.ViewModels
{
    public class ContentViewModel : ViewModelBase, IContentViewModel
    {
        public ContentViewModel(string source)
        {
            var path = ApplicationGlobals.GetContentFolder();

            // Contains, not StartsWith, so the folder path may appear anywhere in the source.
            if (source.Contains(path))
            {
                _contentSource = source;
            }
            else
            {
                _contentSource = Path.Combine(path, source);
            }
        }

        private string _contentSource;

        public string ContentSource
        {
            get { return _contentSource; }
            set { SetProperty(ref _contentSource, value); }
        }


    }
}

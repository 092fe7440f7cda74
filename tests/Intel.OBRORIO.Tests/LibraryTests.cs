using System.IO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Library.ViewModels;
using Xunit;

namespace Intel.OBRORIO.Tests
{
    /// <summary>
    /// LibraryViewModel, ItemViewModel and ImageViewModel hold WPF types (ImageSource), so Mono
    /// cannot load them; what runs here is the content path rule of the viewers.
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void ContentSourceIsTakenRelativeToTheContentFolderUnlessItIsAlreadyInIt()
        {
            var folder = ApplicationGlobals.GetContentFolder();
            var inside = Path.Combine(folder, "abc", "index.html");

            Assert.Equal(Path.Combine(folder, "a.pdf"), new ContentViewModel("a.pdf").ContentSource);
            Assert.Equal(inside, new ContentViewModel(inside).ContentSource);
        }
    }
}

// Stand-in for Prism 4.1's NotificationObject (Microsoft.Practices.Prism.ViewModel) and UriQuery
// (Microsoft.Practices.Prism).
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Microsoft.Practices.Prism.ViewModel
{
    /// <summary>
    /// Raises PropertyChanged for its derived view models.
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This stub has only the string overload, while Prism's NotificationObject can also raise
        /// by a property expression.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// The query of a navigation target: "?name=value&amp;name=value".
    /// </summary>
    public class UriQuery
    {
        private readonly List<KeyValuePair<string, string>> _entries = new List<KeyValuePair<string, string>>();

        public UriQuery()
        {
        }

        public UriQuery(string query)
        {
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                Add(System.Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? System.Uri.UnescapeDataString(parts[1]) : string.Empty);
            }
        }

        public string this[string key]
        {
            get { return _entries.Where(e => e.Key == key).Select(e => e.Value).FirstOrDefault(); }
        }

        public void Add(string key, string value)
        {
            _entries.Add(new KeyValuePair<string, string>(key, value));
        }

        public override string ToString()
        {
            if (_entries.Count == 0) return string.Empty;
            return "?" + string.Join("&", _entries.Select(e => System.Uri.EscapeDataString(e.Key) + "=" + System.Uri.EscapeDataString(e.Value)));
        }
    }
}

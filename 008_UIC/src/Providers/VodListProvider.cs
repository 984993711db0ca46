using BaseTypes;

namespace Providers
{
    /// <summary>
    /// A video on demand list read from a URL, with a caption the user may set.
    /// </summary>
    public class VodListProvider : BaseNetProvider
    {
        string _Url = "";
        string _UserCaption = null;

        public VodListProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        public string Url
        {
            get { return _Url; }
        }

        public void SetUrl(string url)
        {
            _Url = url ?? "";
        }

        public void SetUserCaption(string caption)
        {
            _UserCaption = caption;
        }

        public override string GetCaption()
        {
            return string.IsNullOrEmpty(_UserCaption) ? base.GetCaption() : _UserCaption;
        }
    }
}

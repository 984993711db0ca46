/*
 * Checkbox model for a CustomListProvider's proxy-enable flag that also shows or hides the proxy
 * host and port text boxes. SetHostPort hands over the two boxes after construction and hides them
 * if the box starts unchecked. OnChanged then toggles both with each change and asks the page
 * owner to re-lay out.
 */
using Providers;

namespace UIC.UIElemetModels.CheckBox
{
    class M3uEnableProxy : BaseModel
    {
        TextBoxModel _Host;
        TextBoxModel _Port;
        UIElemetModelsViewCreator _Creator;
        CustomListProvider _Prov;
        public M3uEnableProxy(LeftMenuPages.LeftMenuPageModelContext context , CustomListProvider prov):base(context)
        {
            _Creator = context.Creater;
            _Prov = prov;
            UpdateValue();
        }
        public override void OnOK()
        {
            if (_Prov != null)
                _Prov.m_bProxyEnable = GetValueFromUI();
        }
        protected override bool GetValue()
        {
            return _Prov != null && _Prov.m_bProxyEnable;
        }

        protected override string GetValueName()
        {
            return "Options_ProxyEnabled";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Enable UDP to HTTP Proxy");
        }
        public void SetHostPort(TextBoxModel host , TextBoxModel port)
        {
            this._Host = host;
            this._Port = port;
            // This reads the box rather than the provider, so a value restored into the view
            // decides the initial visibility. The port box is assumed non-null whenever the host
            // box is.
            if (!GetValueFromUI() && this._Host != null)
            {
                this._Host.SetVisible(false);
                this._Port.SetVisible(false);
            }
        }
        public override void OnChanged(bool v)
        {
            if (this._Host != null)
            {
                this._Host.SetVisible(v);
                this._Port.SetVisible(v);
                this._Creator.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
            }
        }
    }
}

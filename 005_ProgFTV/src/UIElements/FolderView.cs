using UIC.UIElemetModels.Folder;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A folder path as one row: caption, the editable path and a "..." button that opens the
    /// folder picker of the model.
    /// </summary>
    class FolderView : StackLayout, IFolderView
    {
        readonly Label _Caption = new Label() { VerticalOptions = LayoutOptions.Center };
        readonly Entry _Entry = new Entry() { HorizontalOptions = LayoutOptions.FillAndExpand };

        public FolderView(UIC.UIElemetModels.Folder.BaseModel model)
        {
            Orientation = StackOrientation.Horizontal;
            Button browse = new Button() { Text = "..." };
            browse.Clicked += (s, e) => model.BrowserButton_Click();
            Children.Add(_Caption);
            Children.Add(_Entry);
            Children.Add(browse);
        }

        public void SetCaption(string s)
        {
            _Caption.Text = s;
        }

        public void SetTooltip(string s)
        {
            AutomationProperties.SetHelpText(this, s);
        }

        public void SetValue(string s)
        {
            _Entry.Text = s;
        }

        public string GetValue() => _Entry.Text ?? "";

        public void SetEnabled(bool en)
        {
            IsEnabled = en;
        }
    }
}

using UIC.UIElemetModels.Folder;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A folder path as one row: caption, the editable path and a "..." button that opens the
    /// folder picker of the model.
    /// </summary>
    class FolderView : CaptionRowView, IFolderView
    {
        readonly Entry _Entry = new Entry() { HorizontalOptions = LayoutOptions.FillAndExpand };

        public FolderView(UIC.UIElemetModels.Folder.BaseModel model)
        {
            Button browse = new Button() { Text = "..." };
            browse.Clicked += (s, e) => model.BrowserButton_Click();
            Children.Add(_Entry);
            Children.Add(browse);
        }

        public void SetValue(string s)
        {
            _Entry.Text = s;
        }

        public string GetValue() => _Entry.Text ?? "";
    }
}

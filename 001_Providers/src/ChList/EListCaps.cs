using System;

namespace ChList
{
    /// <summary>
    /// Operations a tree allows on a node or selection (ChannelTree.GetCaps). SetTreeCaption and
    /// ResetCaption are the 0x000A0000 bits that a tree with parameters always reports.
    /// </summary>
    [Flags]
    public enum EListCaps
    {
        None = 0,
        Open = 0x00000001,
        OpenNewWindow = 0x00000002,
        RecordInBackGround = 0x00000004,
        Rename = 0x00000008,
        Favorites = 0x00000010,
        ChannelPropertesDlg = 0x00000020,
        CopyTo = 0x00000040,
        Copy = 0x00000080,
        MoveTo = 0x00000100,
        Delete = 0x00000200,
        Cut = 0x00000400,
        RedoUndo = 0x00000800,
        Undelete = 0x00001000,
        Paste = 0x00002000,
        SortBy = 0x00004000,
        GroupBy = 0x00008000,
        NewFolderChannel = 0x00010000,
        SetTreeCaption = 0x00020000,
        OpenFileByOtherApp = 0x00040000,
        ResetCaption = 0x00080000
    }
}

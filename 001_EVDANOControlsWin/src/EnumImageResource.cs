/*
 * Names the images embedded in the assembly. Each member carries an ImageResourceLocation
 * attribute that gives the file name to look up, so adding an image means adding both a member and
 * its attribute. Refresh and RefreshNew are separate members that point at separate files.
 */
namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 程序集中嵌入的图片（Resources/Image），ImageResourceLocation给出文件名
    /// </summary>
    public enum EnumImageResource
    {
        /// <summary>
        /// Members get their values in declaration order, so Add is 0 and Edit is 1. Inserting a
        /// member renumbers every member after it, and any image stored as a number would then
        /// point at a different one.
        /// </summary>
        [ImageResourceLocation("Add.png")]
        Add,
        [ImageResourceLocation("Edit.png")]
        Edit,
        [ImageResourceLocation("Cancel.png")]
        Cancel,
        [ImageResourceLocation("Delete.png")]
        Delete,
        [ImageResourceLocation("Save.png")]
        Save,
        [ImageResourceLocation("RefreshNew.png")]
        RefreshNew,
        [ImageResourceLocation("Help.png")]
        Help,
        [ImageResourceLocation("Yes.png")]
        Yes,
        [ImageResourceLocation("No.png")]
        No,
        [ImageResourceLocation("Export.png")]
        Export,
        [ImageResourceLocation("Import.png")]
        Import,
        [ImageResourceLocation("Print.png")]
        Print,
        [ImageResourceLocation("Design.png")]
        Design,
        [ImageResourceLocation("Preview.png")]
        Preview,
        [ImageResourceLocation("Logout.png")]
        Logout,
        [ImageResourceLocation("Setting.png")]
        Setting,
        [ImageResourceLocation("Search.png")]
        Search,
        [ImageResourceLocation("Exclamation.png")]
        Exclamation,
        [ImageResourceLocation("Play.png")]
        Play,
        [ImageResourceLocation("Download.png")]
        Download,
        [ImageResourceLocation("Upload.png")]
        Upload,
        [ImageResourceLocation("Refresh.png")]
        Refresh,
    }
}

/*
 * Lists the payload kinds a debug message can carry for display.
 */
namespace EVDANO.Controls.Win.Debug
{
    using System;
    using System.Windows.Forms;
    using System.Data;

    internal enum DebugMessageType
    {
        Text,
        DataTable,
        Collection,
        Object
    }
}

/*
 * Attribute placed once on an enum field to describe a standard toolbar button: its type, icon,
 * caption, shortcut text and command string. All of these are fixed by the constructor and
 * read-only afterwards.
 */
using System;

namespace EVDANO.Controls.Win.Toolbar
{
    /// <summary>
    /// 系统默认工具栏按钮的样式、图标、标题、快捷键和命令
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ToolbarButtonAttribute : Attribute
    {
        public ToolbarButtonAttribute(EnumToolbarButtonType buttonType, EnumImageResource iconType, string text, string shortcut, string command)
        {
            ButtonType = buttonType;
            IconType = iconType;
            Text = text;
            Shortcut = shortcut;
            Command = command;
        }

        public EnumToolbarButtonType ButtonType { get; private set; }

        public EnumImageResource IconType { get; private set; }

        public string Text { get; private set; }

        public string Shortcut { get; private set; }

        public string Command { get; private set; }
    }
}

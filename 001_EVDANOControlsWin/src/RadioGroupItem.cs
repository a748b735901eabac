/*
 * Holds the entries of a radio group. Each item pairs a value with a caption and a free Tag. The
 * collection adds a lookup by value and a Clear that tells listeners the list was emptied. The
 * internal radio field links an item to the button built for it, so the group can check or read
 * buttons through its items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
namespace EVDANO.Controls.Win 
{
    /// <summary>
    /// RadioGroupItem
    /// </summary>
    public class RadioGroupItem
    {
        /// <summary>
        /// 值
        /// </summary>
        [DefaultValue(null)]
        [Editor(typeof(EVDANO.Controls.Win.UIObjectEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ObjectEditorTypeConverter))]
        public object Value { get; set; }
        /// <summary>
        /// Radio标题
        /// </summary>
        [DefaultValue(null)]
        public string Caption { get; set; }
        /// <summary>
        /// Tag
        /// </summary>
        [DefaultValue(null)]
        public object Tag { get; set; }

        /// <summary>
        /// Set by ctlRadioGroup each time it rebuilds its buttons; null until the first build.
        /// </summary>
        internal ctlRadioButton radio;

        public override string ToString()
        {
            return Caption;
        }
    }

    /// <summary>
    /// RadioGroupItem集合
    /// </summary>
    public class RadioGroupItemCollection : List<RadioGroupItem>
    {
        /// <summary>
        /// 根据值获取标题
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public RadioGroupItem GetByValue(object val)
        {
            foreach (RadioGroupItem v in this)
            {
                // Returns the first item whose Value equals val. Items with a null Value never
                // match, so GetByValue(null) returns null.
                if (v.Value != null && v.Value.Equals(val))
                {
                    return v;
                }
            }
            return null;
        }

        /// <summary>
        /// 数据源改变事件
        /// </summary>
        public event EventHandler ListChanged;

        /// <summary>
        /// 清除引发事件
        /// </summary>
        public new void Clear()
        {
            // This hides Clear rather than overriding it, so a call made through a
            // List<RadioGroupItem> reference skips the event. Add, Remove and the other List
            // members raise nothing.
            base.Clear();

            if (ListChanged != null)
            { ListChanged(this, EventArgs.Empty); }
        }
    }
}

/*
 * Checks ctlToolbar on a shown FormBase. It covers the system buttons with their caption, image,
 * command name and shortcut, how clicks and form key presses reach ButtonClick, and how button
 * templates enable buttons per state. Commands are read from the ToolbarButtonInfo each item holds
 * in Tag.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EVDANO.Controls.Win.Tests
{
    public class ToolbarTests
    {
        /// <summary>
        /// The toolbar sits on a FormBase so the form's key handling can route shortcut keys to it.
        /// </summary>
        private static ctlToolbar OnForm(out FormBase form)
        {
            form = new FormBase();
            var toolbar = new ctlToolbar();
            form.Controls.Add(toolbar);
            UI.Show(form);
            return toolbar;
        }

        [Fact]
        public void SystemButtonsCarryCaptionImageCommandAndShortcut()
        {
            FormBase form;
            ctlToolbar toolbar = OnForm(out form);
            // Adds one button for every enum value, so each system button is created once.
            foreach (EnumToolbarDefaultButton b in Enum.GetValues(typeof(EnumToolbarDefaultButton)))
            {
                toolbar.AddSystemButton(b);
            }
            ToolStripItem refresh = toolbar.FindButtonByCommand("Refresh");
            // Captions carry their shortcut in brackets, and a button without one, such as AddNew,
            // shows only its caption.
            Assert.Equal("刷新(F5)", refresh.Text);
            Assert.Same(refresh, toolbar.FindButtonByShortcut("F5"));
            Assert.Equal("关闭(F12)", toolbar.FindButtonByCommand("Close").Text);
            Assert.Equal("新增", toolbar.FindButtonByCommand("AddNew").Text);
            // System button images are 32 pixels wide.
            Assert.Equal(32, toolbar.FindButtonByCommand("Save").Image.Width);
            // The last item the loop adds is a separator.
            Assert.IsType<ToolStripSeparator>(toolbar.Items[toolbar.Items.Count - 1]);
            // A shortcut passed to AddSystemButton is written into the caption.
            Assert.Equal("保存(F3)", toolbar.AddSystemButton(EnumToolbarDefaultButton.Save, EnumToolbarButtonType.Button, "F3").Text);
            Assert.NotNull(ImageResource.GetIcon(EnumImageResource.Save));
            // Images are cached, so the same enum value returns the same object.
            Assert.Same(ImageResource.GetImage(EnumImageResource.Add), ImageResource.GetImage(EnumImageResource.Add));

            string clicked = null;
            toolbar.ButtonClick += (s, e) => clicked = e.Command;
            refresh.PerformClick();
            Assert.Equal("Refresh", clicked);

            clicked = null;
            // A key press on the form clicks the button with that shortcut, raising ButtonClick
            // with its command.
            UI.Raise(form, "OnKeyDown", new KeyEventArgs(Keys.F12));
            Assert.Equal("Close", clicked);
            clicked = null;
            refresh.Enabled = false;
            // A disabled button ignores its shortcut.
            UI.Raise(form, "OnKeyDown", new KeyEventArgs(Keys.F5));
            Assert.Null(clicked);
            // With CanActiveToolBar false, the form passes no keys to the toolbar.
            form.CanActiveToolBar = false;
            UI.Raise(form, "OnKeyDown", new KeyEventArgs(Keys.F12));
            Assert.Null(clicked);
            form.Dispose();
        }

        [Fact]
        public void TemplatesEnableTheirButtonsPerState()
        {
            FormBase form;
            ctlToolbar toolbar = OnForm(out form);
            // The CRUD template adds six buttons in this order.
            toolbar.LoadButtonsTemplate(new ButtonTemplate_CRUD());
            Assert.Equal(new[] { "AddNew", "Edit", "Save", "Delete", "Cancel", "Refresh" },
                toolbar.Items.Cast<ToolStripItem>().Select(i => ((ToolbarButtonInfo)i.Tag).Command));
            Func<string> enabled = () => string.Join(",", toolbar.Items.Cast<ToolStripItem>().Where(i => i.Enabled).Select(i => ((ToolbarButtonInfo)i.Tag).Command));
            // State names match without regard to case: view enables all but Save and Cancel, and
            // edit enables only those two.
            toolbar.SetButtonStyle("view");
            Assert.Equal("AddNew,Edit,Delete,Refresh", enabled());
            toolbar.SetButtonStyle("EDIT");
            Assert.Equal("Save,Cancel", enabled());

            // Loading another template replaces the buttons. In view mode RU enables only Edit and
            // Refresh, and RUD adds Delete.
            toolbar.LoadButtonsTemplate(new ButtonTemplate_RU());
            toolbar.SetButtonStyle("view");
            Assert.Equal("Edit,Refresh", enabled());
            toolbar.LoadButtonsTemplate(new ButtonTemplate_RUD());
            toolbar.SetButtonStyle("view");
            Assert.Equal("Edit,Delete,Refresh", enabled());
            // The RUD template's Delete button takes F4 as its shortcut.
            Assert.Equal("删除(F4)", toolbar.FindButtonByShortcut("F4").Text);
            toolbar.SetButtonStyle("edit");
            Assert.Equal("Save,Cancel", enabled());
            form.Dispose();
        }
    }
}

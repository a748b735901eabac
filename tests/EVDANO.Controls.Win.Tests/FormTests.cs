/*
 * Checks FormBase and FormContainer through the UI helpers that show forms and answer modal boxes.
 * FormBase should take an icon set through its static setter and ask before a user close.
 * FormContainer should group registered items into captioned panels and embed an item when its
 * link is clicked. The container steps run in a fixed order, since each click changes which item
 * is visible and whether an instance still exists.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EVDANO.Controls.Win.Tests
{
    /// <summary>
    /// Supplies a closing prompt, so the test can see the confirm box quote this text and keep or
    /// close the form by the answer given.
    /// </summary>
    public class ConfirmForm : FormBase
    {
        protected override string FormClosingConfirmMessage { get { return "确定关闭?"; } }
    }

    /// <summary>
    /// A bare subclass registered both as a type and by its full name loaded from this assembly's
    /// file.
    /// </summary>
    public class ScreenForm : FormBase
    {
    }

    public class FormTests
    {
        [Fact]
        public void FormBaseTakesTheDefaultIconAndConfirmsAUserClose()
        {
            Icon icon = Icon.FromHandle(ImageResource.GetImage(EnumImageResource.Help).GetHicon());
            FormBase.SetFormIcon(icon);
            // A new FormBase takes the icon set through the static method, checked by reference.
            Assert.Same(icon, new FormBase().Icon);
            // Resetting the static icon to null keeps it out of forms created later.
            FormBase.SetFormIcon(null);

            var form = UI.Show(new ConfirmForm());
            // A No answer keeps the form open, and Single proves exactly one box was shown.
            var seen = UI.Answer(DialogResult.No, () => form.Close());
            Assert.Contains("确定关闭?", seen.Single());
            Assert.True(form.Visible);
            UI.Answer(DialogResult.Yes, () => form.Close());
            // A Yes answer lets the close go through, and the closed form is disposed.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ContainerListsItemsByGroupAndEmbedsThemOnClick()
        {
            var container = new FormContainer();
            var plain = new Panel();
            FormContainerItem byType = container.RegisterItem(typeof(ScreenForm), "类型", "A", null);
            FormContainerItem byFile = container.RegisterItem(typeof(FormTests).Assembly.Location, typeof(ScreenForm).FullName, "文件", "B", null);
            container.RegisterItem(() => new Panel(), "工厂", "A", ImageResource.GetImage(EnumImageResource.Add));
            FormContainerItem byInstance = container.RegisterItem(plain, "实例", null, null);
            // With a null caption the link falls back to the control's type name, checked below,
            // and with a null group it joins the third, uncaptioned panel.
            container.RegisterItem(new Label(), null, null, null);
            // A type name not found in the assembly file throws a plain Exception, which
            // Assert.Throws matches exactly.
            Assert.Throws<Exception>(() => container.RegisterItem(typeof(FormTests).Assembly.Location, "No.Such.Type", "x", null, null));
            // The default item is shown when the container opens, so plain is visible and hosted
            // by the container after Show.
            container.DefaultItem = byInstance;
            int loads = 0;
            container.SubFormLoad += (s, e) => loads++;

            UI.Show(container);
            var panels = UI.All<XPPanel>(container).ToList();
            // Panels come in the order A, B, then the null group, and the factory item joins group
            // A after the type item.
            Assert.Equal(new[] { "A", "B", null }, panels.Select(p => p.Caption));
            Assert.Equal(new[] { "类型", "工厂" }, UI.All<ctlLinkLabel>(panels[0]).Select(l => l.Text));
            Assert.Contains("Label", UI.All<ctlLinkLabel>(container).Select(l => l.Text));
            Assert.True(plain.Visible);
            Assert.Same(container, plain.FindForm());

            ctlLinkLabel typeLink = UI.All<ctlLinkLabel>(container).First(l => l.Text == "类型");
            // Raise calls the protected OnClick as a mouse click would, and Pump lets the form
            // switch finish.
            UI.Raise(typeLink, "OnClick", EventArgs.Empty);
            UI.Pump();
            var screen = (ScreenForm)byType.Instance;
            // An embedded form loses its border, hides the default item, and raises SubFormLoad
            // once.
            Assert.Equal(FormBorderStyle.None, screen.FormBorderStyle);
            Assert.True(screen.Visible);
            Assert.False(plain.Visible);
            Assert.Equal(1, loads);

            screen.Close();
            UI.Pump();
            // Closing the embedded form clears Instance, so the next click builds a new form
            // instead of reusing the disposed one.
            Assert.Null(byType.Instance);
            UI.Raise(typeLink, "OnClick", EventArgs.Empty);
            UI.Pump();
            Assert.NotSame(screen, byType.Instance);
            Assert.True(byType.Instance.Visible);

            UI.Raise(UI.All<ctlLinkLabel>(container).First(l => l.Text == "文件"), "OnClick", EventArgs.Empty);
            UI.Pump();
            Assert.IsType<ScreenForm>(byFile.Instance);
            // Only one item shows at a time, so opening the file item hides the type item's form.
            Assert.False(byType.Instance.Visible);
            container.Dispose();
        }
    }
}

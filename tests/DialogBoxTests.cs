/*
 * Tests the DialogBox helpers: message and input boxes, toasts, and centring of dialogs over a
 * parent or the screen. A timeout of 0 is expected to return the default at once. Where a test
 * needs an answer, Ui.OnDialog is called before the blocking call, so its timer fires inside that
 * call's modal loop and clicks a button. Toasts are found among Application.OpenForms by the text
 * they show.
 */
using System.Linq;
using System.Windows.Forms;
using ClassLibrary;
using Xunit;

namespace Tests
{
    public class DialogBoxTests
    {
        static TextBox Box(Form dialog)
        {
            return dialog.Controls.OfType<TextBox>().Single();
        }

        static Form OpenFormShowing(string text)
        {
            // Throws unless exactly one open form has a control whose Text equals the given text.
            return Application.OpenForms.Cast<Form>().Single(form => form.Controls.Cast<Control>().Any(control => control.Text == text));
        }

        [Fact]
        public void MessageAnswersWithTheDefaultWhenTimedOrWithTheButtonClicked()
        {
            // With a timeout of 0 the default No comes back without any button being clicked.
            Assert.Equal(DialogResult.No, DialogBox.ShowMessage("text", "title", MessageBoxButtons.YesNo, DialogResult.No, 0));
            Ui.OnDialog(dialog => Ui.Click(dialog, "NO"));
            // Clicking the button whose text is "NO" is expected to answer No.
            Assert.Equal(DialogResult.No, DialogBox.ShowMessage("text", "title", MessageBoxButtons.YesNoCancel));
            Ui.OnDialog(dialog => dialog.CancelButton.PerformClick());
            Assert.Equal(DialogResult.Cancel, DialogBox.ShowMessage("text", "title", MessageBoxButtons.YesNoCancel));
        }

        [Fact]
        public void InputReturnsTheDefaultWhenTimedOrCancelledAndTheTextOnOk()
        {
            // A timeout of 0 returns the default text untouched.
            Assert.Equal("42", DialogBox.ShowInput("text", "title", false, "42", 0));
            Ui.OnDialog(dialog => { Box(dialog).Text = "typed"; Ui.Click(dialog, "确定(&O)"); });
            Assert.Equal("typed", DialogBox.ShowInput("text", "title", false, "42", -1));
            Ui.OnDialog(dialog => { Box(dialog).Text = "typed"; Ui.Click(dialog, "取消(&C)"); });
            Assert.Equal("42", DialogBox.ShowInput("text", "title", false, "42", -1));
        }

        [Fact]
        public void NumericInputDropsLettersAndKeepsDigits()
        {
            Ui.OnDialog(dialog =>
            {
                // The characters go in as WM_CHAR messages rather than through Text, so they pass
                // the box's keystroke handling; 'a' should be dropped and '1' kept.
                Ui.Type(Box(dialog), "a1");
                Ui.Click(dialog, "确定(&O)");
            });
            Assert.Equal("1", DialogBox.ShowInput("text", "title", true, "", -1));
        }

        [Fact]
        public void ToastHidesAfterItsSecondsAndCloseToastClosesTheNewest()
        {
            DialogBox.ShowToast(null, "first toast", false, 1);
            Form first = OpenFormShowing("first toast");
            Assert.True(first.Visible);
            // Without a parent, the toast's top is expected at one sixteenth of the working area's
            // height.
            Assert.Equal(Screen.PrimaryScreen.WorkingArea.Height / 16, first.Top);
            // WaitUntil pumps messages for up to ten seconds, so the one-second hide can run on
            // this thread.
            Assert.True(Ui.WaitUntil(() => !first.Visible, 10));
            DialogBox.ShowToast(null, "second toast", false, 0);
            Form second = OpenFormShowing("second toast");
            DialogBox.CloseToast();
            // CloseToast is expected to dispose the newest toast, not just hide it.
            Assert.True(second.IsDisposed);
        }

        [Fact]
        public void ToastStartsInTheMiddleOfItsParent()
        {
            using (Form parent = new Form { Left = 100, Top = 100, Width = 400, Height = 300 })
            {
                DialogBox.ShowToast(parent, "parent toast", false, 0);
                // The parent's vertical middle is 100 + 300 / 2 = 250.
                Assert.Equal(250, OpenFormShowing("parent toast").Top);
                DialogBox.CloseToast();
            }
        }

        [Fact]
        public void DialogIsCentredOverItsParentOrTheScreen()
        {
            using (Form parent = new Form { Left = 100, Top = 100, Width = 800, Height = 600 })
            using (Form dialog = new Form { Width = 300, Height = 200 })
            {
                DialogBox.ShowDialog(dialog, parent, false);
                // Centred horizontally: 100 + (800 - 300) / 2 = 350; vertically: 100 + (600 - 200)
                // / 2 = 300.
                Assert.Equal(350, dialog.Left);
                Assert.Equal(300, dialog.Top);
                DialogBox.ShowDialog(dialog, null, false);
                System.Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
                Assert.Equal(screen.Left + (screen.Width - 300) / 2, dialog.Left);
            }
        }
    }
}

/*
 * Shows three kinds of popup that are built in code: borderless black toasts, a message box with a
 * fixed button set, and a one-line input box. Each can answer or hide itself when a one-second
 * timer counts its waitSecong down to zero. The static DialogBox methods construct the nested
 * forms, and for the message and input boxes they run the form modally and hand back its result. A
 * toast shows itself from inside its own constructor, and the static lastToastForm field holds the
 * newest toast so it can be closed later. All of these forms must be created and used on the UI
 * thread.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ClassLibrary
{
    /// <summary>
    /// Static entry points; every call builds a new form, and only the toast reference survives
    /// between calls.
    /// </summary>
    public class DialogBox
    {
        /// <summary>
        /// Holds the toast constructed most recently, because every ToastForm constructor writes
        /// itself here first. ShowToast closes it before building the next one and CloseToast
        /// closes it on request; no reference to earlier toasts is kept.
        /// </summary>
        static ToastForm lastToastForm;
        /// <summary>
        /// 显示吐司消息,别名为浮动消息窗口，模拟手机Toast功能，实现指定状态显示后，在指定时间后自动销毁显示信息
        /// </summary>
        /// <param name="parent">显示位置所在的参考窗口，为null时在屏幕右上方显示</param>
        /// <param name="text">显示的文本</param>
        /// <param name="doModel">是否独占，一般用false就行，如果用true，别人都不能用了，直到浮动窗口自动消失</param>
        /// <param name="waitSecong">自动取消需要时间，小于等于0为无限制（独占时改为5秒）</param>
        public static void ShowToast(Form parent, String text,bool doModel, int waitSecong) 
        {
            if (lastToastForm != null) {
                lastToastForm.Close();
            }
            // The constructor does all the work and shows the form itself; for a modal toast the
            // call blocks here inside ShowDialog. Afterwards the instance stays reachable through
            // lastToastForm.
            new ToastForm(parent, text, doModel, waitSecong);
        }

        /// <summary>
        /// Closes only the toast held in lastToastForm; when no toast has ever been shown the field
        /// is null and nothing happens.
        /// </summary>
        public static void CloseToast()
        {
            if (lastToastForm != null)
            {
                lastToastForm.Close();
            }
        }

        /// <summary>
        /// Centres dialogForm over parentForm, or over the primary screen when parentForm is null,
        /// then runs it modally if doModel is set; without doModel the form is left visible and the
        /// method returns at once.
        /// </summary>
        public static void ShowDialog(Form dialogForm,  Form parentForm, bool doModel)
        {
            dialogForm.Visible = true;
            if (parentForm != null)
            {
                // Example: a parent at Left 100 with Width 800 and a 300-wide dialog gives Left
                // 100 + (800 - 300) / 2 = 350; integer division drops half pixels, and a dialog
                // wider than its parent gets a Left left of the parent's.
                dialogForm.Left = parentForm.Left + ((parentForm.Width - dialogForm.Width) / 2);
                dialogForm.Top = parentForm.Top + ((parentForm.Height - dialogForm.Height) / 2);
            }
            else
            {
                dialogForm.Left = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Left + ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - dialogForm.Width) / 2);
                dialogForm.Top = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Top + ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - dialogForm.Height) / 2);
            }
            if (doModel)
            {
                // ShowDialog throws if the form is already visible, so it is hidden again just
                // before being shown modally.
                dialogForm.Visible = false;
                dialogForm.ShowDialog();
            }
        }

        /// <summary>
        /// 显示标准消息框
        /// </summary>
        /// <param name="text">需要显示的文字</param>
        /// <param name="title">标题</param>
        /// <param name="buttons">按钮集合,目前可以用YesNo和YesNoCancel</param>
        /// <returns></returns>
        public static DialogResult ShowMessage(String text, String title, MessageBoxButtons buttons)
        {
            // The three-argument constructor leaves waitSecong at -1, so this box never answers on
            // its own and waits for a click, Enter or Esc.
            return (new MessageBox(text, title, buttons)).ShowDialog();
        }
        /// <summary>
        /// 显示指定时间后自动销毁的消息消息框
        /// </summary>
        /// <param name="text">需要显示的文字</param>
        /// <param name="title">窗口标题</param>
        /// <param name="buttons">按钮集合,目前可以用YesNo和YesNoCancel</param>
        /// <param name="defaultButton">默认是哪个按钮，可以是DialogResult.Yes,DialogResult.No,DialogResult.Cancel中的任意一个</param>
        /// <param name="waitSecong">等待时间，只有指定时间后才会自动按该按钮消失,小于0表示一直有效</param>
        /// <returns></returns>
        public static DialogResult ShowMessage(String text, String title, MessageBoxButtons buttons, DialogResult defaultButton, int waitSecong)
        {
            // Answers with defaultButton after waitSecong + 1 ticks: with 5, the first five ticks
            // count down to 0 and the sixth sets the result, about six seconds after the box is
            // built. A negative waitSecong turns the countdown off.
            return (new MessageBox(text, title, buttons, defaultButton, waitSecong)).ShowDialog();
        }
        /// <summary>
        /// Returns the text box content when the result is OK, including the OK the timer gives
        /// when waitSecong runs out; Cancel, Esc or closing the window returns DefaultValue
        /// unchanged.
        /// </summary>
        public static string ShowInput(string Text, string Title, bool OnlyNumeric, string DefaultValue, int waitSecong)
        {
            InputBox inputBox = new InputBox(Text, Title, OnlyNumeric, DefaultValue, waitSecong);
            DialogResult result = inputBox.ShowDialog();
            if (result == DialogResult.OK)
                DefaultValue = inputBox.textboxValue.Text;
            return DefaultValue;
        }

        /// <summary>
        /// Borderless, always-on-top black popup sized to one white label; constructing it is
        /// enough to show it, modally or not.
        /// </summary>
        class ToastForm : Form
        {
            Timer timer1;
            bool doModel;
            /// <summary>
            /// Seconds left before the toast hides; -1 until the constructor stores the caller's
            /// value, which is raised to 5 for a modal toast given zero or less.
            /// </summary>
            int waitSecong = -1;
            int waitDestroySecond = 300;
            Label lbl;
            /// <summary>
            /// 显示吐司消息,别名为浮动消息窗口，模拟手机Toast功能，实现指定状态显示后，在指定时间后自动销毁显示信息
            /// </summary>
            /// <param name="parent">显示位置所在的参考窗口，为null时在屏幕右上方显示</param>
            /// <param name="text">显示的文本</param>
            /// <param name="doModel">是否独占，一般用false就行，如果用true，别人都不能用了，直到浮动窗口自动消失</param>
            /// <param name="waitSecong">自动取消需要时间，小于等于0为无限制（独占时改为5秒）</param>
            public ToastForm(Form parent, String text, bool doModel, int waitSecong)
            {
                ToastForm previousToastForm = lastToastForm;
                lastToastForm = this;
                this.doModel = doModel;
                lbl = new Label();
                lbl.AutoSize = true;
                lbl.Text = text;
                lbl.ForeColor = Color.White;
                this.Text = "";
                this.ControlBox = false;
                this.BackColor = Color.Black;
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                this.TopMost = true;
                this.Controls.Add(lbl);
                lbl.Location = new Point(5,5);
                // Shrinks the form so its client area is the label's size plus its 5-pixel margin on
                // each side, for any border style, because only the difference between outer and
                // client size is subtracted: Width 300, client width 300 and a 120-wide label give
                // 300 - (300 - 120 - 10) = 130.
                Width = Width - (ClientSize.Width - lbl.Width - 10);
                Height = Height - (ClientSize.Height - lbl.Height - 10);
                this.ShowInTaskbar = false;
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

                //正常的事假如独占的话waitSecong属性应该是0
                //由于不知道之前如何调用的,所以如果独占情况下,waitSecong小于等于0则设置为5s
                //同时显示dialog
                if (doModel && waitSecong <= 0)
                    waitSecong = 5;
                this.waitSecong = waitSecong;
                // No timer is created without a positive countdown, so a non-modal toast given
                // zero or less stays up until ShowToast or CloseToast closes it.
                if (waitSecong > 0)
                {
                    timer1 = new System.Windows.Forms.Timer();
                    // Each tick is one second of the countdown; a Windows Forms timer raises Tick
                    // on the UI thread, so the handler can change the form directly.
                    timer1.Interval = 1000;
                    timer1.Tick += new System.EventHandler(timer1_Tick);
                    timer1.Enabled = true;
                }

                if (doModel)
                {
                    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    // ShowDialog blocks the caller of ShowToast inside this constructor, while the
                    // modal loop keeps delivering timer ticks, so the countdown and hide still run
                    // during the wait.
                    ShowDialog();
                }
                //如果不是独占则不需要dialog,可以和任意其他窗口可以无限制操作
                else
                {
                    if (parent != null)
                    {
                        this.Show();
                        // Centres horizontally on the parent: a parent at Left 100 and 800 wide
                        // with a 120-wide toast gives Left 100 + 340 = 440.
                        this.Left = parent.Left + ((parent.Width - Width) / 2);

                        if (previousToastForm == null || !previousToastForm.Visible)
                            this.Top = parent.Top + (parent.Height / 2);
                        else
                        {
                            // Stacked placement sets Top to the previous toast's Top plus twice
                            // its Height, leaving a one-toast gap; if that would run past the
                            // parent's bottom edge, the toast goes to one toast height below the
                            // parent's top.
                            this.Top = previousToastForm.Top + previousToastForm.Height + previousToastForm.Height;
                            if (this.Top >= parent.Top + parent.Height - Height)
                                this.Top = parent.Top + Height;
                        }
                    }
                    else
                    {
                        this.Show();
                        // Puts the toast's right edge at seven eighths of the primary working
                        // area's width, so a 1920-wide area ends it at x 1680.
                        this.Left =Screen.PrimaryScreen.WorkingArea.Width *7/ 8 - Width;

                        // The first slot is one sixteenth of the working-area height from the top,
                        // 65 for a height of 1040. A stacked toast goes below the previous one
                        // with a one-thirty-second gap (32 for 1040) and returns to the first slot
                        // once it would cross the bottom.
                        if (previousToastForm == null || !previousToastForm.Visible)
                            this.Top = Screen.PrimaryScreen.WorkingArea.Height / 16;
                        else
                        {
                            this.Top = previousToastForm.Top + previousToastForm.Height + (Screen.PrimaryScreen.WorkingArea.Height / 32);
                            if (this.Top >= Screen.PrimaryScreen.WorkingArea.Height - Height)
                                this.Top = Screen.PrimaryScreen.WorkingArea.Height / 16;
                        }
                    }
                }
                // Processes pending window messages so the toast paints before the constructor
                // returns, even if the caller keeps the UI thread busy right after ShowToast.
                Application.DoEvents();
            }

            //以上主要初始化函数

            //修改文本并自动设定长宽为文本长度
            public void setText(String text)
            {
                // Refits the form the same way the constructor does; lbl is AutoSize, so its Width
                // and Height already match the new text.
                lbl.Text = text;
                Width = Width - (ClientSize.Width - lbl.Width - 10);
                Height = Height - (ClientSize.Height - lbl.Height - 10);
            }

            /// <summary>
            /// Counts waitSecong down once per tick and hides the toast on the first tick after it
            /// reaches zero; waitSecong then goes negative, so later ticks count waitDestroySecond
            /// down and then stop the timer and close the hidden toast.
            /// </summary>
            private void timer1_Tick(object sender, EventArgs e)
            {
                //doModel的情况
                if (waitSecong > 0)
                {
                    waitSecong--;
                    return;
                }
                else if (waitSecong == 0)
                {
                    Visible = false;
                    waitSecong--;
                    return;
                }
                //如果窗口出去激活状态,说明窗口应该已经被取消了需要销毁内存了
                if (!Visible)
                {
                    if (waitDestroySecond > 0)
                    {
                        waitDestroySecond--;
                        return;
                    }
                    timer1.Dispose();
                    Close();
                }
            }
        }

        /// <summary>
        /// Modal one-line input dialog: OK and Cancel are stacked at the top right, the prompt sits
        /// to their left and the text box runs across the bottom, and the timer can choose OK when
        /// waitSecong runs out.
        /// </summary>
        class InputBox : Form
        {
            public System.Windows.Forms.Label labelText = new Label();
            public System.Windows.Forms.TextBox textboxValue = new TextBox();
            public System.Windows.Forms.Button buttonOK = new Button();
            public System.Windows.Forms.Button buttonCancel = new Button();
            Timer timer1;
            public bool onlyNumeric;

            /// <summary>
            /// Seconds left before OK is chosen automatically; a negative value from the caller
            /// turns this off.
            /// </summary>
            int waitSecong = -1;
            /// <summary>
            /// Ticks to wait, once the box is hidden and waitSecong is negative, before Close is
            /// called; 300 ticks is about five minutes.
            /// </summary>
            int waitDestroySecond = 300;

            public InputBox(string Text, string Title, bool OnlyNumeric, string DefaultValue, int waitSecong)
            {
                this.Width = 400;
                this.Height = 150;
                this.Text = Title;
                this.labelText.Text = Text;
                this.textboxValue.Text = DefaultValue;
                this.onlyNumeric = OnlyNumeric;
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                this.MinimizeBox = false;
                this.MaximizeBox = false;
                this.buttonOK.Text = "确定(&O)";
                // OK sits 10 pixels from the client area's right edge and 20 from the top, and
                // Cancel goes 5 pixels below it, so with the default 23-pixel button height
                // Cancel's top is 48.
                this.buttonOK.Location = new System.Drawing.Point(this.ClientSize.Width - 10 - this.buttonOK.Width, 20);
                this.buttonCancel.Text = "取消(&C)";
                this.buttonCancel.Location = new System.Drawing.Point(this.buttonOK.Left, this.buttonOK.Top + this.buttonOK.Height + 5);
                // The text box starts 10 pixels under Cancel's bottom, at 81 with default button
                // heights, and spans the client width less a 10-pixel margin on each side.
                this.textboxValue.Location = new System.Drawing.Point(10, this.buttonCancel.Top + this.buttonCancel.Height + 10);
                this.textboxValue.Width = this.ClientSize.Width - 20;
                this.labelText.AutoSize = false;
                this.labelText.Location = new System.Drawing.Point(10, 20);
                // The label's height is Cancel's bottom minus 10, so starting at y 20 it ends
                // level with the text box's top (81 with default sizes); with AutoSize off its
                // text wraps within the space left of the buttons.
                this.labelText.Height = this.buttonCancel.Top + this.buttonCancel.Height - 10;
                this.labelText.Width = this.buttonOK.Left - 10;
                // Height minus ClientSize.Height is the border and title overhead, so this makes
                // the client area end 10 pixels below the text box; it must come after the text
                // box is placed because it reads its Top and Height.
                this.Height = this.Height - this.ClientSize.Height + this.textboxValue.Top + this.textboxValue.Height + 10;
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                this.Controls.Add(labelText); 
                this.Controls.Add(textboxValue);
                this.Controls.Add(buttonOK);
                this.Controls.Add(buttonCancel);
                // Enter clicks OK and Esc clicks Cancel, and both go through the click handlers
                // that set DialogResult.
                this.AcceptButton = this.buttonOK;
                this.CancelButton = this.buttonCancel;
                this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
                this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
                this.textboxValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textboxValue_KeyPress);

                //自动结束时间
                this.waitSecong = waitSecong;
                // The timer starts before ShowDialog and keeps ticking through the modal wait and
                // after it, until it closes the hidden box.
                timer1 = new System.Windows.Forms.Timer();
                timer1.Interval = 1000;
                timer1.Enabled = true;
                timer1.Tick += new System.EventHandler(timer1_Tick);
            }

            private void buttonCancel_Click(object sender, EventArgs e)
            {
                this.DialogResult = DialogResult.Cancel;
            }

            private void timer1_Tick(object sender, EventArgs e)
            {
                if (waitSecong > 0)
                {
                    waitSecong--;
                    return;
                }
                else if (waitSecong == 0)
                {
                    // Setting DialogResult on a modal form ends ShowDialog with that result. With
                    // waitSecong 3, ticks one to three count down to zero and tick four returns OK
                    // to ShowInput.
                    this.DialogResult = DialogResult.OK;
                    waitSecong--;
                    return;
                }
                //如果窗口出去激活状态,说明窗口应该已经被取消了需要销毁内存了
                if (!Visible)
                {
                    if (waitDestroySecond > 0)
                    {
                        waitDestroySecond--;
                        return;
                    }
                    timer1.Dispose();
                    Close();
                }
            }

            private void textboxValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
            {
                if (this.onlyNumeric)
                    if ((e.KeyChar < 58 & e.KeyChar > 47) | char.IsControl(e.KeyChar)) // (e.KeyChar < 58 & e.KeyChar >47) 数字0 到9   char.IsControl 退格键及Ctrl组合键
                    {
                        
                    }
                    else
                    {
                        // Marking the event handled keeps the character out of the text box, so
                        // letters, spaces, signs and decimal points are dropped; Backspace, the
                        // Ctrl shortcuts and keys that raise no KeyPress, such as Delete and the
                        // arrows, still work.
                        e.Handled = true;
                    }
            }

            private void buttonOK_Click(object sender, EventArgs e)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Modal message box with up to three buttons right-aligned along the bottom; the timer can
        /// answer with defaultButton.
        /// </summary>
        class MessageBox : Form
        {
            public System.Windows.Forms.Label labelText = new Label();
            public System.Windows.Forms.Button button1 = new Button();
            public System.Windows.Forms.Button button2 = new Button();
            public System.Windows.Forms.Button button3 = new Button();
            /// <summary>
            /// Holds the results in button order, one per visible button; its length (1 to 3)
            /// decides which buttons are hidden and where the rest go.
            /// </summary>
            System.Windows.Forms.DialogResult[] rbuttons;
            Timer timer1;
            /// <summary>
            /// The result the timer chooses; it stays OK with the three-argument constructor, but
            /// there waitSecong is -1 and the timer never chooses it.
            /// </summary>
            DialogResult defaultButton = DialogResult.OK;

            int waitSecong = -1;
            int waitDestroySecond = 300;
            /// <summary>
            /// Chained to the three-argument constructor, so the timer is already running when
            /// these two fields are stored; the handler reads them only when a tick arrives.
            /// </summary>
            public MessageBox(String text, String title, MessageBoxButtons buttons,DialogResult defaultButton,int waitSecong) : this(text,title,buttons)
            {
                this.defaultButton = defaultButton;
                this.waitSecong = waitSecong;
            }
            public MessageBox(String text, String title, MessageBoxButtons buttons)
            {
                // Every member of MessageBoxButtons has a branch here, so rbuttons is set for any
                // named value; the button captions are fixed English words.
                if (buttons.Equals(MessageBoxButtons.AbortRetryIgnore))
                {
                    this.rbuttons = new System.Windows.Forms.DialogResult[] { System.Windows.Forms.DialogResult.Abort, System.Windows.Forms.DialogResult.Retry, System.Windows.Forms.DialogResult.Ignore };
                    this.button1.Text = "Abort";
                    this.button2.Text = "Retry";
                    this.button3.Text = "Ignore";
                }
                else if (buttons.Equals(MessageBoxButtons.OK))
                {
                    this.rbuttons = new System.Windows.Forms.DialogResult[] { System.Windows.Forms.DialogResult.OK };
                    this.button1.Text = "OK";
                }
                else if (buttons.Equals(MessageBoxButtons.OKCancel))
                        {
                            this.rbuttons = new System.Windows.Forms.DialogResult[] { System.Windows.Forms.DialogResult.OK, System.Windows.Forms.DialogResult.Cancel };
                            this.button1.Text = "OK";
                            this.button2.Text = "Cancel";
                 }
                else if (buttons.Equals(MessageBoxButtons.RetryCancel))
                        {
                            this.rbuttons = new System.Windows.Forms.DialogResult[] {System.Windows.Forms.DialogResult.Retry, System.Windows.Forms.DialogResult.Cancel };
                            this.button1.Text = "Retry";
                            this.button2.Text = "Cancel";
                }
                else if (buttons.Equals(MessageBoxButtons.YesNo))
                        {
                            this.rbuttons = new System.Windows.Forms.DialogResult[] { System.Windows.Forms.DialogResult.Yes, System.Windows.Forms.DialogResult.No };
                            this.button1.Text = "YES";
                            this.button2.Text = "NO";
                }
                else if (buttons.Equals(MessageBoxButtons.YesNoCancel))
                        {
                            this.rbuttons = new System.Windows.Forms.DialogResult[] { System.Windows.Forms.DialogResult.Yes, System.Windows.Forms.DialogResult.No, System.Windows.Forms.DialogResult.Cancel };
                            this.button1.Text = "YES";
                            this.button2.Text = "NO";
                            this.button3.Text = "Cancel";
                }

                // A lone button answers both Enter and Esc. With two buttons Esc picks the second.
                // With three, Esc picks Cancel for YesNoCancel and Retry for AbortRetryIgnore.
                if (rbuttons.Length == 1)
                {
                    this.AcceptButton = this.button1;
                    this.CancelButton = this.button1;
                    this.button2.Visible = false;
                    this.button3.Visible = false;
                }
                else if (rbuttons.Length == 2)
                {
                    this.AcceptButton = this.button1;
                    this.CancelButton = this.button2;
                    this.button3.Visible = false;
                }
                else
                {
                    this.AcceptButton = this.button1;
                    this.CancelButton = buttons.Equals(MessageBoxButtons.YesNoCancel) ? this.button3 : this.button2;
                }
                this.Controls.Add(this.labelText);
                this.Controls.Add(this.button1);
                this.Controls.Add(this.button2);
                this.Controls.Add(this.button3);
                // Size and border style are set before the layout below because that layout reads
                // ClientSize, which depends on both.
                this.Width = 400;
                this.Height = 150;
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                this.MinimizeBox = false;
                this.MaximizeBox = false;
                this.TopMost = true;

                //计算按钮长度
                this.button1.Location = new System.Drawing.Point(ClientSize.Width - 10 - this.button1.Width - (5 + this.button1.Width) * (rbuttons.Length - 1), ClientSize.Height - this.button1.Height - 10);

                // All buttons use button1's default size and run right to left with 5-pixel gaps,
                // the rightmost 10 pixels from the edge. With a client width of 384 and 75-wide
                // buttons, three buttons start at x 139, 219 and 299, two at 219 and 299, and one
                // at 299.
                if (rbuttons.Length == 2)
                {
                    this.button2.Location = new System.Drawing.Point(ClientSize.Width - 10 - this.button1.Width - (5 + this.button1.Width) * (rbuttons.Length - 2), ClientSize.Height - this.button1.Height - 10);
                }
                else if (rbuttons.Length == 3)
                {
                    //中间显示Retry
                    this.button2.Location = new System.Drawing.Point(ClientSize.Width - 10 - this.button1.Width - (5 + this.button1.Width) * (rbuttons.Length - 2), ClientSize.Height - this.button1.Height - 10);
                    this.button3.Location = new System.Drawing.Point(ClientSize.Width - 10 - this.button1.Width, ClientSize.Height - this.button1.Height - 10);
                }
                this.labelText.AutoSize = false;
                this.labelText.Location = new System.Drawing.Point(10, 20);
                this.labelText.Width = ClientSize.Width - 20;
                // The label spans the width less 10-pixel margins, from y 20 to 5 pixels above the
                // button row; with AutoSize off its text wraps.
                this.labelText.Height = this.button1.Top - 5 - this.labelText.Top;
                this.labelText.Text = text;
                this.Text = title;

                this.button1.Click += new System.EventHandler(this.button1_Click);
                this.button2.Click += new System.EventHandler(this.button2_Click);
                this.button3.Click += new System.EventHandler(this.button3_Click);

                //自动结束时间
                timer1 = new System.Windows.Forms.Timer();
                // The timer ticks once a second from construction on; the handler decides whether
                // to answer, wait or clean up.
                timer1.Interval = 1000;
                timer1.Enabled = true;
                timer1.Tick += new System.EventHandler(timer1_Tick);
            }
            private void timer1_Tick(object sender, EventArgs e)
            {
                if (waitSecong > 0)
                {
                    waitSecong--;
                    return;
                }
                else if (waitSecong == 0)
                {
                    // On the tick after waitSecong reaches zero, ShowDialog returns defaultButton
                    // as if it had been clicked, even when that result belongs to none of the
                    // shown buttons.
                    this.DialogResult = defaultButton;
                    waitSecong--;
                    return;
                }
                //如果窗口出去激活状态,说明窗口应该已经被取消了需要销毁内存了
                if (!Visible)
                {
                    if (waitDestroySecond > 0)
                    {
                        waitDestroySecond--;
                        return;
                    }
                    timer1.Dispose();
                    Close();
                }
            }

            /// <summary>
            /// Index 0 exists for every button set; button2 and button3 read indexes 1 and 2 and
            /// are hidden whenever rbuttons is too short for them.
            /// </summary>
            private void button1_Click(object sender, EventArgs e)
            {
                DialogResult = rbuttons[0];
            }
            private void button2_Click(object sender, EventArgs e)
            {
                DialogResult = rbuttons[1];
            }
            private void button3_Click(object sender, EventArgs e)
            {
                DialogResult = rbuttons[2];
            }
        }

    }
}

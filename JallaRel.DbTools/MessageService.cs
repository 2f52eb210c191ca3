/*
 * Shows modal messages, questions, warnings and errors, sending each request down one of two
 * paths. Short text goes to the standard Windows MessageBox. Text that AutoSizeMessage had to
 * wrap, or that is larger than 80% of the primary screen's width or 20% of its height, goes to the
 * nested CustomMessageForm instead. That form lays out an icon, a scrollable text panel and a row
 * of buttons itself. Both paths meet in the int overload of ShowInternal, which picks an owner,
 * enters modal mode and restores focus afterwards. Shared static label arrays supply the button
 * texts, and button indices are mapped back to DialogResult values.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using JallaRel.Common;
using JallaRel.DbTools.Utils;

#endregion

namespace JallaRel.DbTools
{
	#region MessageService
	public partial class MessageService : IMessageService
	{
		#region CustomMessageForm
		private partial class CustomMessageForm
		{
			// Constantes, Variaveis e Propriedades
            private const int m_buttonHeight = 23;
            private const int m_buttonWidth = 75;
            /// <summary>
            /// m_messageWidth is the minimum width of both the client area and the text column, and
            /// m_buttonHorizontalPadding is counted on both sides of the button row when the form
            /// is sized.
            /// </summary>
            private const int m_messageWidth = 200;
            private const int m_buttonHorizontalPadding = 64;
            private const int m_buttonTextPadding = 10;

            /// <summary>
            /// The constructor creates the panel and the label, but only SetMessageLabel adds them
            /// to the form; the panel scrolls when the label is larger than the screen limits.
            /// </summary>
            private Panel mp_messagePanel;
            private Label mp_messageLabel;
			/// <summary>
			/// A hidden control shared by all instances, used only as a drawing surface for
			/// MeasureText, so text can be measured before any dialog exists.
			/// </summary>
			public static Control control;

            private string m_helpKeyWord = string.Empty;
            /// <summary>
            /// Holds the buttons placed on the form, in the same order as the label array; each
            /// button's Tag holds its index, which becomes the dialog result.
            /// </summary>
            private ArrayList m_buttons = new ArrayList(4);
            /// <summary>
            /// Set to the last button when a help keyword is given, because Show appends the help
            /// label at the end; clicking it shows help instead of closing the dialog.
            /// </summary>
            private Button m_helpButton = null;
            /// <summary>
            /// The index that Show returns: it starts at -1, Show presets it before the dialog
            /// opens, and OnButtonClick overwrites it.
            /// </summary>
            private int m_result = -1;
            private Icon m_icon = null;
            /// <summary>
            /// Computed by DisplayMessage and read by OnFormPaint to place the icon.
            /// </summary>
            private Point m_iconLocation = Point.Empty;
            /// <summary>
            /// The measured text size that Show hands in; SetMessageLabel widens it by one pixel
            /// before sizing the label.
            /// </summary>
            private Size messageSize = Size.Empty;

            private Form m_form = new Form();
			/// <summary>
			/// SetMessageIcon zeroes the two icon paddings when there is no icon, so DisplayMessage
			/// gives the icon column a width of zero.
			/// </summary>
			private int m_iconLeftPadding = 10;
            private int m_iconTopPadding = 10;
			private int m_textLeftPadding = 10;
            private int m_textTopPadding = 10;
            private int m_buttonVerticalPadding = 10;
            private int m_buttonSeparation = 10;

			// Construtores
			static CustomMessageForm() {
				control = new Control();
				// The font must match the form's font (also WinUtils.FontTahoma) so that measured
				// sizes agree with the layout; reading Handle in MeasureText creates the window on
				// first use.
				control.Font = WinUtils.FontTahoma;
			}
			private CustomMessageForm()
			{
				// 
				// MessageForm
				// 
				this.m_form.AutoScale = true;
				this.m_form.AutoScaleBaseSize = new Size(5, 14);
				// A placeholder size only; DisplayMessage replaces it once the text and buttons
				// have been measured.
				this.m_form.ClientSize = new Size(392, 93);
                this.m_form.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.m_form.MaximizeBox = false;
                this.m_form.MinimizeBox = false;
                this.m_form.Name = "CustomMessageForm";
                this.m_form.StartPosition = FormStartPosition.CenterParent;
                this.m_form.Text = "";
				this.m_form.ShowInTaskbar = false;
				// F1 on the dialog opens help for the keyword, if one was set, through
				// OnHelpRequested.
				this.m_form.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
				this.mp_messageLabel = new Label();
				this.mp_messagePanel = new Panel();
				this.m_form.Font = WinUtils.FontTahoma;
			}

			// Metodos

			private DialogResult ShowDialog() {
				return this.m_form.ShowDialog(ServiceManager.Windows.DialogOwner);
			}
            private DialogResult ShowDialog(IWin32Window owner)
            {
                return this.m_form.ShowDialog(owner);
            }

            private int GetButtonWidths(string[] buttonText) {
				int maxWidth = 0;
				int count = buttonText.Length;
				using (Graphics g = Graphics.FromHwnd(this.m_form.Handle)) {
					for (int i = 0; i < count; i++) {
						int currWidth = (int)g.MeasureString(buttonText[i], m_form.Font).Width;
						if (currWidth > maxWidth)
							maxWidth = currWidth;
					}
				}
                maxWidth += m_buttonTextPadding;
                if (maxWidth < m_buttonWidth) maxWidth = m_buttonWidth;
				return maxWidth;
			}

			/// <summary>
			/// Measures each label on its own with the form's font, truncated to whole pixels;
			/// DisplayMessage passes this array to AdjustButtonWidths and then uses its entries as
			/// the button widths.
			/// </summary>
			private int[] GetButtonWidthsIndep(string[] buttonText) {
				int[] szs = new int[buttonText.Length];
				using (Graphics g = Graphics.FromHwnd(this.m_form.Handle)) {
					for (int i = 0; i < buttonText.Length; i++) {
						szs[i] = (int)g.MeasureString(buttonText[i], m_form.Font).Width;
					}
				}
				return szs;
			}

			/// <summary>
			/// Only when an icon exists does the form paint it on each redraw and dispose it
			/// together with the form.
			/// </summary>
			private void SetMessageIcon(MessageBoxIcon icons) {
				m_icon = MessageService.GetMessageBoxIcon(icons);
				if (m_icon != null) {
					this.m_form.Paint += new PaintEventHandler(this.OnFormPaint);
					this.m_form.Disposed += new EventHandler(this.OnFormDisposed);
				}
				else
					m_iconLeftPadding = m_iconTopPadding = 0;
			}

			internal Size MessageSize {
				set { messageSize = value; }
				get { return messageSize; }
			}

			/// <summary>
			/// Upper bounds for the text area, 80% of the primary monitor's width and 20% of its
			/// height: 1536 by 216 on a 1920 by 1080 screen.
			/// </summary>
			internal static int MaxMessageWidth {
				get { return (int)(SystemInformation.PrimaryMonitorSize.Width * 0.8f); }
			}

			internal static int MaxMessageHeight {
				get { return (int)(SystemInformation.PrimaryMonitorSize.Height * 0.2f); }
			}

			/// <summary>
			/// Builds a new form on each call, lays it out and shows it modally, then returns the
			/// index of the clicked button.
			/// </summary>
			internal static int Show(IWin32Window owner, string msg, string caption, string helpKeyword, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icons, Size messageSize){
                CustomMessageForm msgForm = new CustomMessageForm();
				msgForm.MessageSize = messageSize;

				msgForm.m_form.Text = caption;

				msgForm.m_helpKeyWord = helpKeyword;
				// A non-empty keyword appends the help label as an extra last button; a new array
				// is built for it, so the shared static label arrays are left unchanged.
				if (!helpKeyword.Equals(string.Empty)) {
					string[] newButtons = new string[buttons.Length + 1];
					Array.Copy(buttons, newButtons, buttons.Length);
					newButtons[newButtons.Length - 1] = SR.HelpCmdText;
					buttons = newButtons;
				}

				msgForm.DisplayMessage(owner, msg, buttons, defaultButton, cancelButton, icons);
				// With several buttons and no valid cancel index, WinUtils.EnableMenuItem disables
				// a system-menu item of the form.
				if (buttons.Length > 1) {
					if (cancelButton == -1 || cancelButton > buttons.Length - 1) {
						WinUtils.EnableMenuItem(msgForm.m_form.Handle, 0xF060, false);
					}
				}

				// Closing without a click returns this preset value: 0 for a single button,
				// otherwise cancelButton, which may be -1.
				if (buttons.Length == 1) {
					msgForm.m_result = 0;
				}
				else {
					msgForm.m_result = cancelButton;
				}

				msgForm.ShowDialog(owner);
				return msgForm.m_result;
			}

			/// <summary>
			/// Measures on the shared hidden control rather than a form, so the size is known
			/// before any dialog is built; ToSize truncates the result to whole pixels.
			/// </summary>
			internal static Size MeasureText(String text) {
				Size size;
                using (Graphics g = Graphics.FromHwnd(CustomMessageForm.control.Handle))
				{
					size = g.MeasureString(text, control.Font).ToSize();
				}
				return size;
			}

            /// <summary>
            /// Lays the dialog out in two bands: an upper band with the icon column beside the text
            /// column, and a lower band with the centered button row. The icon must be set before
            /// any size is read, because SetMessageIcon may zero the icon paddings. SetMessageLabel
            /// must size the panel before its Size is read.
            /// </summary>
            private void DisplayMessage(IWin32Window owner, string msg, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icons)
            {
                int[] szs = GetButtonWidthsIndep(buttons);
                SetMessageIcon(icons);

                SetMessageLabel(msg);

                AdjustButtonWidths(szs);

                Size os = m_icon == null ? Size.Empty : m_icon.Size;
                Size ms = mp_messagePanel.Size;
                // The row width is the sum of the button widths plus one separation between each
                // pair of neighbours: two 75-pixel buttons give 75 + 75 + 10 = 160.
                int totalButtonWidths = m_buttonSeparation * (szs.Length - 1);
                for (int i = 0; i < szs.Length; i++)
                {
                    totalButtonWidths += szs[i];
                }

                Size bs = new Size(totalButtonWidths, m_buttonHeight);
                // Example with a 32x32 icon, a 150x40 panel and that 160-pixel row. bhJump =
                // max(52, 60) = 60 and the icon column is 52 wide. The text column is max(170,
                // max(200, 160 + 128 - 52)) = 236. The button band is max(200, max(288, 52 + 236))
                // = 288 wide and 43 high, so the client area becomes 288 by 103.
                int bhJump = Math.Max(os.Height + m_iconTopPadding * 2, ms.Height + m_textTopPadding * 2);
                Size is_ = new Size(os.Width + m_iconLeftPadding * 2, bhJump);
                Size bls = new Size(Math.Max(ms.Width + m_textLeftPadding * 2, Math.Max(m_messageWidth, bs.Width + m_buttonHorizontalPadding * 2 - (os.Width + m_iconLeftPadding * 2))), bhJump);
                Size bss = new Size(Math.Max(m_messageWidth, Math.Max(bs.Width + m_buttonHorizontalPadding * 2, is_.Width + bls.Width)), bs.Height + m_buttonVerticalPadding * 2);
                m_form.ClientSize = new Size(Math.Max(bss.Width, m_messageWidth), is_.Height + bss.Height);

                if (m_icon != null)
                {
                    // Centers the icon in its column; in the example it lands at (10, 14), and the
                    // panel starts at 52 + 10 = 62.
                    m_iconLocation.X = (is_.Width - os.Width) / 2;
                    m_iconLocation.Y = (bhJump - os.Height) / 2;
                    mp_messagePanel.Left = is_.Width + m_textLeftPadding;
                }
                else
                {
                    mp_messagePanel.Left = m_textLeftPadding;
                }
                // Centers the panel vertically in the upper band: (60 - 40) / 2 = 10 in the
                // example.
                mp_messagePanel.Top = (bhJump - ms.Height) / 2;

                // The row starts where it is centered, (288 - 160) / 2 = 64 in the example, and
                // every button's top is 60 + (43 - 23) / 2 = 70.
                int leftbtn = (m_form.ClientSize.Width - totalButtonWidths) / 2;
                // Buttons beyond the current label count are hidden and existing ones are reused;
                // any missing buttons are created and kept in m_buttons.
                for (int i = buttons.Length; i < m_buttons.Count; i++)
                    ((Button)m_buttons[i]).Visible = false;

                Button btn = null;
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (i < m_buttons.Count)
                    {
                        btn = (Button)m_buttons[i];
                        btn.Visible = true;
                    }
                    else
                    {
                        btn = new Button();
                        m_buttons.Add(btn);
                    }
                    btn.FlatStyle = FlatStyle.System;
                    btn.Width = szs[i];
                    btn.Height = m_buttonHeight;
                    btn.Left = leftbtn;
                    btn.Top = bhJump + (bss.Height - bs.Height) / 2;
                    btn.Text = buttons[i];
                    // OnButtonClick returns this index as the result, so it must equal the
                    // button's position in the label array.
                    btn.Tag = i;
                    btn.Click += new EventHandler(this.OnButtonClick);
                    m_form.Controls.Add(btn);
                    if (defaultButton == i)
                        btn.Select();
                    // Making a button the form's CancelButton lets Esc click it, so Esc returns
                    // that button's index.
                    if (cancelButton == i)
                        m_form.CancelButton = btn;

                    leftbtn += szs[i] + m_buttonSeparation;
                }
				// btn is the last button placed, which is the help button that Show appends
				// whenever the keyword is non-empty.
				this.m_helpButton = m_helpKeyWord.Equals(string.Empty) ? null : btn;
            }

            /// <summary>
            /// Records the clicked index. The help button shows help and keeps the dialog open; any
            /// other button closes it, so ShowDialog returns and Show reads m_result.
            /// </summary>
            private void OnButtonClick(object sender, EventArgs e)
            {
                if (!(sender is Button))
                    return;

                Button button = (Button)sender;
                this.m_result = (int)button.Tag;

                if (button == m_helpButton)
                {
                    ServiceManager.Help.ShowHelpFromF1Keyword(m_helpKeyWord);
                    return;
                }

                m_form.Close();
            }

            private void OnHelpRequested(object sender, HelpEventArgs e)
            {
                if (!m_helpKeyWord.Equals(string.Empty))
                {
                    ServiceManager.Help.ShowHelpFromF1Keyword(m_helpKeyWord);
                    e.Handled = true;
                }
            }

            /// <summary>
            /// Fills the icon's rectangle with the form's back colour before drawing the icon, so
            /// each repaint draws on a clean area.
            /// </summary>
            private void OnFormPaint(object sender, PaintEventArgs e)
            {
                Graphics g = Graphics.FromHwnd(m_form.Handle);
                Brush b = new SolidBrush(m_form.BackColor);
                g.FillRectangle(b, m_iconLocation.X, m_iconLocation.Y, m_icon.Width, m_icon.Height);
                g.DrawIcon(m_icon, m_iconLocation.X, m_iconLocation.Y);
                b.Dispose();
            }

            /// <summary>
            /// GetMessageBoxIcon creates the icon from a loaded handle; it is released here when
            /// the form is disposed.
            /// </summary>
            private void OnFormDisposed(object sender, EventArgs e)
            {
                if (m_icon != null)
                {
                    m_icon.Dispose();
                    m_icon = null;
                }
            }

            /// <summary>
            /// The label takes the full measured size and sits at the panel's origin, while the
            /// panel is capped at the screen limits; the panel's AutoScroll then exposes the rest.
            /// </summary>
            private void SetMessageLabel(string text)
            {
                mp_messagePanel.AutoScroll = true;
                mp_messagePanel.BorderStyle = BorderStyle.None;

                mp_messageLabel.AutoSize = false;
                mp_messageLabel.Location = Point.Empty;
                messageSize.Width += 1;
                mp_messageLabel.Size = messageSize;
                mp_messageLabel.Text = text;

                // One pixel more than the label: the form's auto scaling rounds the panel down and
                // the label up, and a label wider than the panel scrolls its text out of sight.
                mp_messagePanel.Width = Math.Min(MaxMessageWidth, messageSize.Width + 1);
                // Text wider or taller than the limits gets room for a vertical scroll bar, so the
                // bar does not cover any text.
                if (messageSize.Width > MaxMessageWidth || messageSize.Height > MaxMessageHeight)
                    mp_messagePanel.Width += SystemInformation.VerticalScrollBarWidth;

                mp_messagePanel.Height = Math.Min(messageSize.Height, MaxMessageHeight);
                // When the height fits but the width was capped, a horizontal scroll bar appears,
                // so its height is added to keep the last line visible.
                if (mp_messagePanel.Height == messageSize.Height && messageSize.Width > mp_messagePanel.Width)
                    mp_messagePanel.Height += SystemInformation.HorizontalScrollBarHeight;

                // With large system fonts, the panel grows by one pixel on each side.
                if (WinUtils.SystemHasLargeFonts)
                    mp_messagePanel.Bounds = Rectangle.Inflate(mp_messagePanel.Bounds, 1, 1);

                m_form.Controls.Add(mp_messagePanel);
                mp_messagePanel.Controls.Add(mp_messageLabel);
            }
        }
		#endregion

		#region Criação das Strings de botões
		/// <summary>
		/// Shared label sets for the standard button kinds; their order fixes the indices that
		/// ShowInternal maps back to DialogResult values.
		/// </summary>
		private static string[] s_abortRetryIgnoreButtons = new string[] {
			SR.AbortButton,
			SR.RetryButton,
			SR.IgnoreButton};

		private static string[] s_okButtons = new string[] {
			SR.OkButton};

		private static string[] s_okCancelButtons = new string[] {
			SR.OkButton,
			SR.CancelButton};

		private static string[] s_retryCancelButtons = new string[] {
			SR.RetryButton,
			SR.CancelButton};

		private static string[] s_yesNoButtons = new string[] {
			GlossaryRes.YesButton,
			GlossaryRes.NoButton};

		private static string[] s_yesNoCancelButtons = new string[] {
			GlossaryRes.YesButton,
			GlossaryRes.NoButton,
			SR.CancelButton};
		#endregion

		private string defaultCaption;

		#region Contrutor

	    public MessageService()
	    {
            // Starts as the WinForms top-level caption format; it is used whenever a caller passes
            // a null or empty caption.
            defaultCaption = Application.SafeTopLevelCaptionFormat;
        }
	    #endregion

		#region Métodos
        public string DefaultCaption
        {
            get
            {
                return defaultCaption;
            }
            set
            {
                defaultCaption = value;
            }
        }

        /// <summary>
        /// Receives the icons chosen by the programmer and then translate them
        /// to the appropriate icons of Windows. They are the OEM icons of Windows.
        /// </summary>
        /// <param name="icons"></param>
        /// <returns></returns>
        #region IconFromMessageBoxIcon

        private static int IconFromMessageBoxIcon(MessageBoxIcon icons)
        {
            // Undefined values throw. Information, Warning and Error share their values with
            // Asterisk, Exclamation and Stop, so they hit the same cases; only None reaches the
            // final return of 0.
            if (!Enum.IsDefined(typeof(MessageBoxIcon), icons))
                throw new InvalidEnumArgumentException("Icons", (int)icons, typeof(MessageBoxIcon));

            switch (icons)
            {
                case MessageBoxIcon.Asterisk:
                    return 104;
                case MessageBoxIcon.Exclamation:
                    return 101;
                case MessageBoxIcon.Stop:
                    return 103;
                case MessageBoxIcon.Question:
                    return 102;
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// Creates a new Icon from the chosen Windows' OEM icon number
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        #region GetMessageBoxIcon

        private static Icon GetMessageBoxIcon(MessageBoxIcon type)
        {
            // Zero means no icon, so the custom form leaves out the icon column.
            int icons = IconFromMessageBoxIcon(type);
            if (icons == 0) return null;

            IntPtr handle = UnsafeNativeMethods.LoadImage(IntPtr.Zero, (IntPtr)icons, 1, 0, 0, 40960);
            // A zero handle means the load failed, and that is reported as null, the same as
            // having no icon.
            if (handle != IntPtr.Zero)
                return Icon.FromHandle(handle);

            return null;
        }

        #endregion

		/// <summary>
		/// Asks a yes or no question with a certain caption
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="question"></param>
		/// <param name="caption"></param>
		/// <returns></returns>
		#region MessageService_AskQuestion
        public bool AskQuestion(IWin32Window owner, string question)
		{
			return AskQuestion(owner, question, defaultCaption);
		}

        public bool AskQuestion(IWin32Window owner, string question, string caption)
		{
			// True only when Yes was chosen; any other result counts as no.
			return (ShowInternal(owner, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
				== DialogResult.Yes);
		}

		/// <summary>
		/// When there are no format arguments, C# overload resolution picks the (question, caption)
		/// overload instead, so the second and third strings swap meanings.
		/// </summary>
		public bool AskQuestion(IWin32Window owner, string caption, string format, params object[] args)
		{
			return AskQuestion(owner, String.Format(format, args), caption);
		}

		public bool AskQuestionFormatted(IWin32Window owner, string format, params object[] args)
		{
			return AskQuestion(owner, defaultCaption, format, args);
		}
		#endregion

		#region MessageService_ShowCustomMessage
        public int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
        {
            // Passes an empty help keyword, so no help button is appended.
            return ShowCustomMessage(owner, message, caption, string.Empty, buttonTexts, defaultButton, cancelButton, icon);
        }

		public int ShowCustomMessage(IWin32Window owner, string message, string caption, string helpKeyword, string[] buttonTexts, int defaultButton, int cancelButton, MessageBoxIcon icon)
		{
            
            Size messageSize;
            // Long text is wrapped and measured again here, so the custom form sizes its panel
            // from the wrapped text.
            AutoSizeMessage(ref message, out messageSize);
            return ShowInternal(owner, message, caption, defaultButton, cancelButton, icon, buttonTexts, helpKeyword, messageSize);
		}
		#endregion

		#region MessageService_ShowError
		public void ShowError(IWin32Window owner, Exception ex)
		{
			// OperationAbortedException is not reported at all; every other exception shows its
			// Message.
			if (!(ex is OperationAbortedException))
			{
				ShowError(owner, ex.Message);
			}
		}

        public void ShowError(IWin32Window owner, string message)
		{
            ShowInternal(owner, message, defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public void ShowError(IWin32Window owner, string format, params object[] args)
		{
			ShowError(owner, String.Format(format, args));
		}
		#endregion
	
		#region MessageService_ShowMessage
        public void ShowMessage(IWin32Window owner, string message)
		{
			ShowMessage(owner, message, defaultCaption);
		}

        public void ShowMessage(IWin32Window owner, string message, string caption)
		{
            ShowInternal(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// With no format arguments, the (message, caption) overload is chosen instead, with the
		/// two strings in reverse roles.
		/// </summary>
		public void ShowMessage(IWin32Window owner, string caption, string format, params object[] args)
		{
			ShowMessage(owner, String.Format(format, args), caption);
		}

		public void ShowMessageFormatted(IWin32Window owner, string format, params object[] args)
		{
			ShowMessage(owner, defaultCaption, format, args);
		}
		#endregion

		#region MessageService_ShowWarning

		public void ShowWarning(IWin32Window owner, string message)
		{
            ShowInternal(owner, message, defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public void ShowWarning(IWin32Window owner, string format, params object[] args)
		{
			ShowWarning(owner, String.Format(format, args));
		}
		#endregion ShowWarning

		#region ShowInternal
        private DialogResult ShowInternal(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			Size messageSize;
			// Uses the custom form when the text had to be wrapped or is still larger than the
			// screen limits.
			bool wasResized = AutoSizeMessage(ref message, out messageSize);

            if (wasResized || messageSize.Width > CustomMessageForm.MaxMessageWidth || messageSize.Height > CustomMessageForm.MaxMessageHeight)
			{
				string[] buttonTexts = s_okButtons;
				// This value reaches the int overload's defaultButton parameter and from there
				// becomes CustomMessageForm.Show's cancelButton. It picks the index returned on
				// Esc or close: OKCancel sets 1, which maps to Cancel. A value of -1 leaves no
				// cancel button.
				int defaultButton = -1;

				switch (buttons)
				{
                    case MessageBoxButtons.AbortRetryIgnore:
						buttonTexts = s_abortRetryIgnoreButtons;
						break;
                    case MessageBoxButtons.OK:
						buttonTexts = s_okButtons;
						defaultButton = 0;
						break;
                    case MessageBoxButtons.OKCancel:
						buttonTexts = s_okCancelButtons;
						defaultButton = 1;
						break;
                    case MessageBoxButtons.RetryCancel:
						buttonTexts = s_retryCancelButtons;
						defaultButton = 1;
						break;
                    case MessageBoxButtons.YesNo:
						buttonTexts = s_yesNoButtons;
						break;
                    case MessageBoxButtons.YesNoCancel:
						buttonTexts = s_yesNoCancelButtons;
						defaultButton = 2;
						break;
					default:
						throw new NotSupportedException(buttons.ToString());
				}

                // The -1 arrives at Show as the preselected index, so no button is selected; the
                // empty help keyword adds no help button.
                int result = ShowInternal(owner, message, caption, -1, defaultButton, icon, buttonTexts, "", messageSize);

                // Maps the returned index back by label position; an index outside the label set
                // falls through to DialogResult.OK.
                switch (buttons)
				{
                    // OK has a single button, so Show returns 0 for it whether it was clicked or
                    // the dialog was closed.
                    case MessageBoxButtons.OK:
                        return DialogResult.OK;

                    case MessageBoxButtons.AbortRetryIgnore:                    
                        switch (result)
						{
							case 0:
								return DialogResult.Abort;
							case 1:
								return DialogResult.Retry;
							case 2:
								return DialogResult.Ignore;
						}
						break;
					case MessageBoxButtons.OKCancel:
                        switch (result)
						{
							case 0:
								return DialogResult.OK;
							case 1:
								return DialogResult.Cancel;
						}
						break;
					case MessageBoxButtons.RetryCancel:
						switch (result)
						{
							case 0:
								return DialogResult.Retry;
							case 1:
								return DialogResult.Cancel;
						}
						break;
					case MessageBoxButtons.YesNo:
                        switch (result)
						{
							case 0:
								return DialogResult.Yes;
							case 1:
								return DialogResult.No;
						}
						break;
					case MessageBoxButtons.YesNoCancel:
                        switch (result)
						{
							case 0:
								return DialogResult.Yes;
							case 1:
								return DialogResult.No;
							case 2:
								return DialogResult.Cancel;
						}
						break;
				}

                return DialogResult.OK;
			}

            // Short text goes to the standard MessageBox: the enum travels as the int buttons
            // argument, and the DialogResult returned as an int is cast back here.
            return (DialogResult)ShowInternal(owner, message, caption, (int)buttons, -1, icon, null, string.Empty, Size.Empty);
		}

        /// <summary>
        /// The buttons argument is the MessageBoxButtons value when buttonTexts is null; otherwise
        /// Show receives it as the preselected button index. Likewise, defaultButton reaches Show
        /// as its cancel index.
        /// </summary>
        private int ShowInternal(IWin32Window owner, string message, string caption, int buttons,
									 int defaultButton, MessageBoxIcon icon, string[] buttonTexts, string helpKeyword, Size messageSize)
		{
            // A null owner, or one without a window handle, is replaced by the application's
            // dialog owner before its handle is read below.
            if (owner == null || owner.Handle == IntPtr.Zero)
				owner = ServiceManager.Windows.DialogOwner;

            // Remembers the focused window, or the owner when nothing has focus, so the finally
            // block can give focus back after the dialog closes.
            IntPtr focus = UnsafeNativeMethods.GetFocus();
            if (focus == IntPtr.Zero) focus = owner.Handle;

            // The finally block leaves modal mode and restores focus even when either dialog
            // throws.
            ServiceManager.Windows.EnterModalMode(IntPtr.Zero);

			int result;
			try
			{
				if (caption == null || caption == string.Empty)
                    caption = defaultCaption;

				if (buttonTexts == null)
                {
					result = (int)MessageBox.Show(owner, message, caption, (MessageBoxButtons)buttons, icon);
                }
				else
                {
					result = CustomMessageForm.Show(owner, message, caption, helpKeyword, buttonTexts, buttons, defaultButton, icon, messageSize);
                }
			}
			finally
			{
				ServiceManager.Windows.LeaveModalMode();

                UnsafeNativeMethods.SetFocus(focus);
			}

			return result;
		}
		#endregion ShowInternal

		#region Métodos Auxiliares
        /// <summary>
        /// returns true if string was resized
        /// </summary>
        /// <param name="text"></param>
        /// <param name="reqSz"></param>
        /// <returns></returns>
        private bool AutoSizeMessage(ref string text, out Size reqSz)
        {
            int maxWidth = CustomMessageForm.MaxMessageWidth;

            // Returns true only when the text was rewrapped; reqSz always ends up as the size of
            // the text that will be shown.
            reqSz = CustomMessageForm.MeasureText(text);
            if (reqSz.Width > maxWidth)
            {
                // Estimates characters per line from the average width of a five-letter sample: a
                // 1536-pixel limit and a 35-pixel sample give 1536 / 7 = 219.
                int root = maxWidth / (CustomMessageForm.MeasureText("ABCDE").Width / 5);
                text = GetNewStringLineLength(text, root);
                reqSz = CustomMessageForm.MeasureText(text);
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// This function wraps the message so that its lines hold about maxLine characters
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="maxLine"></param>
        /// <returns></returns>
        private string GetNewStringLineLength(string txt, int maxLine)
        {
            StringCollection lines = new StringCollection();
            // Splits the text on Environment.NewLine first; a trailing newline adds no empty last
            // line, so it is dropped from the rebuilt text.
            int k = txt.IndexOf(Environment.NewLine, 0);
            int i = 0;
            string line;
            while (k != -1)
            {
                line = txt.Substring(i, k - i);
                lines.Add(line);
                i = k + Environment.NewLine.Length;
                k = txt.IndexOf(Environment.NewLine, i);
            }
            if (txt.Length - i > 0)
            {
                line = txt.Substring(i, txt.Length - i);
                lines.Add(line);
            }
            string tmpStr;
            int j;
            for (k = 0; k < lines.Count; k++)
            {
                tmpStr = lines[k];
                // A long line breaks at the last space before the limit is passed, or at the first
                // space or end past it if there was none; the newline goes before that space. With
                // maxLine 10, 'aaaa bbbb cccc' remembers the spaces at 4 and 9. The end at 13 is
                // past 0 + 10, so a newline is inserted at 9, giving 'aaaa bbbb' and ' cccc'.
                if (tmpStr.Length > maxLine)
                {
                    int previousSpace = -1;
                    for (j = 0, i = 0; j < tmpStr.Length; j++)
                    {
                        bool isLast = j == tmpStr.Length - 1;
                        if (tmpStr[j] == ' ' || isLast)
                        {
                            if (j >= i + maxLine)
                            {
                                if (previousSpace == -1)
                                    previousSpace = j;
                                tmpStr = tmpStr.Insert(previousSpace, Environment.NewLine);
                                if (isLast) break;
                                // Scanning resumes past the inserted newline and the space after
                                // it, and i marks where the new line starts for the next limit
                                // test.
                                j = previousSpace + 1 + Environment.NewLine.Length;
                                previousSpace = -1;
                                i = j;
                            }
                            else
                            {
                                previousSpace = j;
                            }
                        }
                    }
                    lines[k] = tmpStr;
                }
            }

            // Rejoins the lines with Environment.NewLine between them and none after the last.
            StringBuilder strBuilder = new StringBuilder(txt.Length);
            for (int z = 0; z < lines.Count; z++)
            {
                strBuilder.Append(lines[z]);
                if (z < lines.Count - 1)
                    strBuilder.Append(Environment.NewLine);
            }

            return strBuilder.ToString();
        }
        #endregion
		#endregion
    }
	#endregion
}

/*
 * Computes the remaining trial days from an encoded data file and shows a modal dialog with that
 * status. TrialUtils.CheckTrialPeriod reads the file under ProductTrialPath and decodes a recorded
 * start date and a day count. It compares them with a current date that never falls below the
 * timestamps of a user profile file, stores the result in the shared static TrialForm.DaysLeft,
 * and rewrites the file when needed. TrialForm.Show then reads DaysLeft, shows the dialog when it
 * is at or below a threshold, and ends the process when it is zero. CheckTrialPeriod must run
 * before Show, and ProductTitle, OrderLink and FeedBackLink must be set before a form is built,
 * because the constructor reads them.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using DevExpress.XtraEditors;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A modal dialog that can only be left through its close button or its timer. ControlBox is
	/// off, and TrialForm_Closing cancels every close whose DialogResult is not OK.
	/// </summary>
	internal class TrialForm: SizeableDialog
	{
		/// <summary>
		/// Length of the trial in days. It is the progress bar maximum and the window that
		/// CheckTrialPeriod accepts for the elapsed days.
		/// </summary>
		public static int TrialPeriod = 30;
		/// <summary>
		/// Set by TrialUtils.CheckTrialPeriod. The value 0 means the trial is over: Show then hides
		/// the day labels and kills the process after the dialog closes.
		/// </summary>
		public static int DaysLeft = 0;

		public static readonly string TrialDaysLeftText = "{0} of {1} days left.";

		/// <summary>
		/// Countdown length in timer ticks. With the 600 ms interval set in the constructor, the
		/// dialog closes about 3.6 seconds after the close button is pressed.
		/// </summary>
		private const int secs = 6;
		/// <summary>
		/// Format for lbSeconds. It is filled with the number of ticks that remain.
		/// </summary>
		private static readonly string bip = "Closing after {0} seconds.";
		/// <summary>
		/// ProductTitle, OrderLink and FeedBackLink are read by the constructor, so they must be
		/// assigned before any TrialForm is created.
		/// </summary>
		public static string ProductTitle;
		public static string OrderLink;
		public static string FeedBackLink;

		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Label lbProductName;
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbSeconds;
		private System.Windows.Forms.LinkLabel lbFeedBack;
		private System.Windows.Forms.Label lbCopyright;
		private System.Windows.Forms.Label lbTrialLeft;
		private System.Windows.Forms.Label lbTrialCenter;
		private System.Windows.Forms.Label lbTrialRight;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label lbBottomLine;
		private System.Windows.Forms.Label lbTrialFinished;
		private DevExpress.XtraEditors.ProgressBarControl pbDays;
		private LinkLabel lbOrder;

		/// <summary>
		/// Timer ticks counted since the countdown started. timer_Tick compares it with secs.
		/// </summary>
		private int showingTime;

		/// <summary>
		/// Uses a threshold of 14, so the dialog appears only in the last 14 days of the trial or
		/// after it ends.
		/// </summary>
		public static void Show()
		{
			Show(14);
		}

		/// <summary>
		/// The dialog appears only when DaysLeft &lt;= showThreshold. For example, with a threshold
		/// of 14, DaysLeft 20 shows nothing and DaysLeft 5 shows the dialog.
		/// </summary>
		public static void Show(int showThreshold)
		{
			if (DaysLeft <= showThreshold)
			{
				TrialForm tFrm = new TrialForm();
				// An expired trial swaps the day counter and progress bar for the finished
				// message.
				if (DaysLeft == 0)
				{
					tFrm.lbTrialCenter.Visible = false;
					tFrm.lbTrialLeft.Visible = false;
					tFrm.lbTrialRight.Visible = false;
					tFrm.lbTrialFinished.Visible = true;
					tFrm.pbDays.Visible = false;
				}
				// Blocks until the dialog closes, which happens only once DialogResult becomes OK.
				tFrm.ShowDialog();
				// A form shown with ShowDialog is not disposed when it closes, so it is released
				// here.
				tFrm.Dispose();
				// An expired trial ends the whole process once the user has dismissed the dialog.
				if (DaysLeft == 0)
					Process.GetCurrentProcess().Kill();
			}
		}

		/// <summary>
		/// Construct must run first because every later step uses the controls it creates.
		/// LoadResources must run before the links are added, because the link ranges use the label
		/// text lengths.
		/// </summary>
		public TrialForm()
		{
			Construct();
			LoadResources();
			this.lbTrialCenter.Font = WinUtils.FontTahomaBold;
			this.lbTrialFinished.Font = WinUtils.FontTahomaBold;

			WinUtils.FixFPU();

			this.lbProductName.Font = new System.Drawing.Font("Arial", (float)14.25);
			pbDays.Font = new Font(pbDays.Font.FontFamily, 10, FontStyle.Bold);
			this.ActiveControl = null;
			this.lbCopyright.Text = SR.Copyright;

			// Loads the embedded application bitmap. The colour of its top-left pixel becomes
			// transparent, so that background colour disappears.
			Stream st = this.GetType().Assembly.GetManifestResourceStream("Images.App.bmp");
			if (st != null)
				try 
			{
				Bitmap bmp = (Bitmap)Image.FromStream(st);
				bmp.MakeTransparent(bmp.GetPixel(0, 0));
				pictureBox.Image = bmp;
			}
			finally
			{
				st.Close();
			}

			this.lbProductName.Text = ProductTitle;
			this.lbOrder.AutoSize = true;
			// The link covers the whole label text, so a click anywhere on it passes OrderLink to
			// the click handler.
			this.lbOrder.Links.Add(0, this.lbOrder.Text.Length, OrderLink);
			// Centres the auto-sized label with integer division. For example, a form width of 432
			// and a label width of 264 give 216 - 132 = 84.
			this.lbOrder.Left = Convert.ToInt32(this.Width / 2 - this.lbOrder.Width / 2);
			this.lbFeedBack.Links.Add(0, this.lbFeedBack.Text.Length, FeedBackLink);

			showingTime = 0;
			// Replaces the designer's interval of 1 ms with 600 ms per tick.
			timer.Interval = 600;
			// Shows the full count before the first tick.
			this.lbSeconds.Text = string.Format(bip, secs);
			pbDays.Properties.Maximum = TrialForm.TrialPeriod;
			IFormatProvider formatter = new TrialFormatter();
			// The bar shows the days used. For example, a TrialPeriod of 30 and DaysLeft of 12
			// fill 18 of 30.
			pbDays.Position = (TrialForm.TrialPeriod-TrialForm.DaysLeft);
			// The same TrialFormatter is used for both the display and the edit formats of the bar
			// title.
			pbDays.Properties.DisplayFormat.FormatType = FormatType.Custom;
			pbDays.Properties.DisplayFormat.Format = formatter;
			pbDays.Properties.EditFormat.FormatType = FormatType.Custom;
			pbDays.Properties.EditFormat.Format = formatter;
		}

		/// <summary>
		/// Releases the bitmap loaded in the constructor, then the container that owns the timer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				this.pictureBox.Image.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void Construct()
		{
			this.components = new System.ComponentModel.Container();
			this.btClose = new System.Windows.Forms.Button();
			this.lbProductName = new System.Windows.Forms.Label();
			this.lbOrder = new System.Windows.Forms.LinkLabel();
			// The timer is added to components, so Dispose releases it through the container.
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.lbSeconds = new System.Windows.Forms.Label();
			this.lbFeedBack = new System.Windows.Forms.LinkLabel();
			this.lbCopyright = new System.Windows.Forms.Label();
			this.lbTrialLeft = new System.Windows.Forms.Label();
			this.lbTrialCenter = new System.Windows.Forms.Label();
			this.lbTrialRight = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.lbBottomLine = new System.Windows.Forms.Label();
			this.lbTrialFinished = new System.Windows.Forms.Label();
			this.pbDays = new DevExpress.XtraEditors.ProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(this.pbDays.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// btClose
			// 
			this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btClose.Location = new System.Drawing.Point(176, 165);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(75, 25);
			this.btClose.TabIndex = 0;
			this.btClose.TabStop = false;
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// lbProductName
			// 
			this.lbProductName.Location = new System.Drawing.Point(61, 16);
			this.lbProductName.Name = "lbProductName";
			this.lbProductName.Size = new System.Drawing.Size(304, 22);
			this.lbProductName.TabIndex = 1;
			this.lbProductName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lbOrder
			// 
			this.lbOrder.AutoSize = true;
			this.lbOrder.Location = new System.Drawing.Point(81, 111);
			this.lbOrder.Name = "lbOrder";
			this.lbOrder.Size = new System.Drawing.Size(264, 14);
			this.lbOrder.TabStop = false;
			this.lbOrder.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lbOrder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnHyperlinkLabel__LinkClicked);
			this.lbOrder.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			// 
			// timer
			// 
			this.timer.Interval = 1;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// lbSeconds
			// 
			this.lbSeconds.AutoSize = true;
			this.lbSeconds.BackColor = System.Drawing.SystemColors.Control;
			this.lbSeconds.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lbSeconds.Location = new System.Drawing.Point(260, 172);
			this.lbSeconds.Name = "lbSeconds";
			this.lbSeconds.Size = new System.Drawing.Size(67, 14);
			this.lbSeconds.TabIndex = 2;
			// The visibility of lbSeconds also works as a flag in btClose_Click: a visible label
			// means the countdown has already started.
			this.lbSeconds.Visible = false;
			// 
			// lbFeedBack
			// 
			this.lbFeedBack.Location = new System.Drawing.Point(81, 128);
			this.lbFeedBack.Name = "lbFeedBack";
			this.lbFeedBack.Size = new System.Drawing.Size(264, 14);
			this.lbFeedBack.TabStop = false;
			this.lbFeedBack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lbFeedBack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnHyperlinkLabel__LinkClicked);
			this.lbFeedBack.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			// 
			// lbCopyright
			// 
			this.lbCopyright.AutoSize = true;
			this.lbCopyright.Location = new System.Drawing.Point(74, 44);
			this.lbCopyright.Name = "lbCopyright";
			this.lbCopyright.Size = new System.Drawing.Size(0, 14);
			this.lbCopyright.TabIndex = 5;
			// 
			// lbTrialLeft
			// 
			this.lbTrialLeft.AutoSize = true;
			this.lbTrialLeft.Location = new System.Drawing.Point(102, 64);
			this.lbTrialLeft.Name = "lbTrialLeft";
			this.lbTrialLeft.Size = new System.Drawing.Size(73, 14);
			this.lbTrialLeft.TabIndex = 6;
			// 
			// lbTrialCenter
			// 
			this.lbTrialCenter.AutoSize = true;
			this.lbTrialCenter.ForeColor = System.Drawing.Color.Red;
			this.lbTrialCenter.Location = new System.Drawing.Point(174, 64);
			this.lbTrialCenter.Name = "lbTrialCenter";
			this.lbTrialCenter.Size = new System.Drawing.Size(72, 14);
			this.lbTrialCenter.TabIndex = 22;
			// 
			// lbTrialRight
			// 
			this.lbTrialRight.AutoSize = true;
			this.lbTrialRight.Location = new System.Drawing.Point(246, 64);
			this.lbTrialRight.Name = "lbTrialRight";
			this.lbTrialRight.Size = new System.Drawing.Size(79, 14);
			this.lbTrialRight.TabIndex = 23;
			// 
			// pictureBox
			// 
			this.pictureBox.Location = new System.Drawing.Point(16, 16);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(48, 48);
			this.pictureBox.TabIndex = 24;
			this.pictureBox.TabStop = false;
			// 
			// lbBottomLine
			// 
			this.lbBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbBottomLine.Location = new System.Drawing.Point(9, 149);
			this.lbBottomLine.Name = "lbBottomLine";
			this.lbBottomLine.Size = new System.Drawing.Size(408, 2);
			this.lbBottomLine.TabIndex = 25;
			// 
			// lbTrialFinished
			// 
			this.lbTrialFinished.ForeColor = System.Drawing.Color.Red;
			this.lbTrialFinished.Location = new System.Drawing.Point(82, 77);
			this.lbTrialFinished.Name = "lbTrialFinished";
			this.lbTrialFinished.Size = new System.Drawing.Size(250, 14);
			this.lbTrialFinished.TabIndex = 26;
			this.lbTrialFinished.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbTrialFinished.Visible = false;
			// 
			// pbDays
			// 
			this.pbDays.Location = new System.Drawing.Point(50, 84);
			this.pbDays.Name = "pbDays";
			this.pbDays.Properties.Minimum = 0;
			this.pbDays.Size = new System.Drawing.Size(326, 24);
			this.pbDays.TabIndex = 27;
			this.pbDays.TabStop = false;
			this.pbDays.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.pbDays.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.pbDays.Properties.LookAndFeel.UseWindowsXPTheme = false;
			this.pbDays.Properties.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
			this.pbDays.Properties.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(90)))), ((int)(((byte)(0)))));
			this.pbDays.Properties.Appearance.BackColor = System.Drawing.SystemColors.Window;
			this.pbDays.Properties.Appearance.ForeColor = System.Drawing.SystemColors.WindowText;
			this.pbDays.Properties.Appearance.Options.UseBackColor = true;
			this.pbDays.Properties.Appearance.Options.UseForeColor = true;
			this.pbDays.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			this.pbDays.Properties.ShowTitle = true;
			this.pbDays.Properties.ReadOnly = true;
			// 
			// TrialForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(426, 205);
			// With no control box, the title bar offers no close button.
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.lbBottomLine,
                                                                          this.pictureBox,
                                                                          this.lbTrialRight,
                                                                          this.lbTrialCenter,
                                                                          this.lbTrialLeft,
                                                                          this.lbOrder,
                                                                          this.lbSeconds,
                                                                          this.lbTrialFinished,
                                                                          this.lbCopyright,
                                                                          this.lbFeedBack,
                                                                          this.lbProductName,
                                                                          this.pbDays,
                                                                          this.btClose});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrialForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			// The Closing handler keeps the dialog open until DialogResult is OK.
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TrialForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The constructor later overwrites the texts of lbProductName (with ProductTitle) and
		/// lbSeconds (with the countdown format).
		/// </summary>
		private void LoadResources()
		{
			this.btClose.Text = CommonRes.TrialForm_btCloseText;
			this.lbProductName.Text = CommonRes.TrialForm_lbProductNameText;
			this.lbOrder.Text = CommonRes.TrialForm_lbOrderText;
			this.lbSeconds.Text = CommonRes.TrialForm_lbSecondsText;
			this.lbFeedBack.Text = CommonRes.TrialForm_lbFeedBackText;
			this.lbTrialLeft.Text = CommonRes.TrialForm_lbTrialLeftText;
			this.lbTrialCenter.Text = CommonRes.TrialForm_lbTrialCenterText;
			this.lbTrialRight.Text = CommonRes.TrialForm_lbTrialRightText;
			this.lbTrialFinished.Text = CommonRes.TrialForm_lbTrialFinishedText;
            this.Text = CommonRes.TrialForm_Text;
		}


		/// <summary>
		/// Acts only on the first click, while lbSeconds is still hidden. It disables the button,
		/// then either starts the countdown or, when no days are left, closes the dialog at once by
		/// setting DialogResult.
		/// </summary>
		private void btClose_Click(object sender, System.EventArgs e)
		{
			if (!lbSeconds.Visible)
			{
				this.btClose.Enabled = false;
				this.lbSeconds.Visible = true;
				if (DaysLeft > 0)
				{
					timer.Start();
				}
				else
				{
					this.DialogResult = DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// Each tick lowers the displayed count. For example, after 4 ticks the label reads 2. At
		/// the sixth tick the timer stops, and DialogResult OK closes the modal form. Update
		/// repaints the label immediately.
		/// </summary>
		private void timer_Tick (object sender, System.EventArgs e)
		{
			showingTime++;
			int value = secs - showingTime;
			this.lbSeconds.Text = string.Format(bip, value);
			this.lbSeconds.Update();
			if (showingTime >= secs)
			{
				timer.Stop();
				this.DialogResult = DialogResult.OK;
			}
		}

		private void TrialForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancels any close that does not carry DialogResult OK, so the window stays open
			// until the countdown or the expired-trial path finishes.
			e.Cancel = !(this.DialogResult == DialogResult.OK);
		}

		/// <summary>
		/// LinkData is the OrderLink or FeedBackLink value attached in the constructor.
		/// </summary>
		private void OnHyperlinkLabel__LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
			e.Link.Visited = true;
		}
	}

	internal partial class TrialUtils
	{
		/// <summary>
		/// Start offset into the assembly's public key. EncodeMessage and DecodeMessage both XOR
		/// their payload with the key bytes from this position on.
		/// </summary>
		private static readonly int prime = 40;

		/// <summary>
		/// Set by CheckTrialPeriod. WriteEvent writes the file only when this is true, then clears
		/// it.
		/// </summary>
		private static bool writeEventPending;
		/// <summary>
		/// recordedDate and currentDate are shared by CheckTrialPeriod, TrialDateChanged and
		/// WriteEvent, so they must be filled before those helpers run.
		/// </summary>
		private static DateTime recordedDate;
		private static DateTime currentDate;
		private static string _ProductTrialPath;
		private static string _TrialKeyPath = null;

		/// <summary>
		/// Setting the path clears the cached key path, so the next read rebuilds it.
		/// </summary>
		public static string ProductTrialPath
		{
			get{ return _ProductTrialPath; }
			set 
			{ 
				_ProductTrialPath = value;
				_TrialKeyPath = null;
			}
		}

		/// <summary>
		/// The name is "data" followed by the assembly's major version. For example, major version
		/// 3 gives ProductTrialPath\data3, so each major version keeps its own file.
		/// ProductTrialPath must be set before the first read.
		/// </summary>
		private static string TrialKeyPath
		{
			get
			{
				if (_TrialKeyPath == null)
					_TrialKeyPath = Path.Combine(ProductTrialPath, @"data")
						+ System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
				return _TrialKeyPath;
			}
		}

		/// <summary>
		/// A missing, unreadable or empty file, or a failed decode check, sets DaysLeft to 0. Any
		/// other exception, such as a date that cannot be parsed, leaves the method without
		/// reaching WriteEvent.
		/// </summary>
		public static void CheckTrialPeriod()
		{
			try
			{
				string path = TrialKeyPath;
				if (!File.Exists(path))
					throw new OperationAbortedException();
				FileStream stream = null;
				byte[] st = null;
				try
				{
					stream = new FileStream(path, FileMode.Open, FileAccess.Read);
					st = new byte[stream.Length];
					stream.Read(st, 0, (int)stream.Length);
				}
				catch 
				{
					throw new OperationAbortedException();
				}
				finally
				{
					if (stream != null) stream.Close();
				}
				if ((st == null) || (st.Length == 0))
					throw new OperationAbortedException();
				recordedDate = DateTime.MinValue;

				string[] Recorded = DecodeMessage(st);

				DateTimeFormatInfo format = new DateTimeFormatInfo();
				// The recorded date is stored as day.month.year, the same pattern WriteEvent
				// writes.
				format.ShortDatePattern = "dd.MM.yyyy";
				recordedDate = DateTime.Parse(Recorded[0], format);

				// -1 marks an elapsed range outside the trial window and is clamped to 0 below.
				TrialForm.DaysLeft = -1;
				currentDate = GetCurrentDateChange();

				// Example: 10 days elapsed and a TrialPeriod of 30 give 20 days left. A stored
				// count of 15 gives DL 14, which is smaller, so DaysLeft becomes 14. A negative
				// range or one above 30 leaves -1, which becomes 0.
				TimeSpan dayRange = currentDate - recordedDate;
				int DL = Convert.ToInt32(Recorded[1]) - 1;
				if (dayRange.Days >= 0 && dayRange.Days <= TrialForm.TrialPeriod)
				{
					TrialForm.DaysLeft = TrialForm.TrialPeriod - dayRange.Days;
					if (DL < TrialForm.DaysLeft)
						TrialForm.DaysLeft = DL;
				}
				if (TrialForm.DaysLeft < 0)
					TrialForm.DaysLeft = 0;

				// At zero days, the file is rewritten only while the stored count was still
				// positive. Otherwise it is rewritten only when TrialDateChanged returns true.
				if (TrialForm.DaysLeft == 0)
					writeEventPending = DL >= 0;
				else
					writeEventPending = TrialDateChanged();

				// When nothing will be written and days remain, DaysLeft goes up by one. For
				// example, a stored count of 15 gives DL 14, and DaysLeft becomes 15.
				if (!writeEventPending && TrialForm.DaysLeft > 0)
					TrialForm.DaysLeft++;
			}
			catch (OperationAbortedException)
			{
				TrialForm.DaysLeft = 0;
			}
			// Runs after a caught failure as well, with writeEventPending holding whatever value
			// it had before the failure.
			WriteEvent();
		}

		/// <summary>
		/// Writes the encoded record with up to three attempts, 200 ms apart, clearing the
		/// read-only attribute each time. If the third attempt fails, it shows an error and
		/// terminates the process.
		/// </summary>
		private static void WriteEvent()
		{
			if (writeEventPending)
			{
				// Keeps the original start date and stores the new day count, for example
				// "dd.MM.yyyy;14;" with the real date digits in place.
				string Recorded = string.Format("{0};{1};", recordedDate.ToString("dd.MM.yyyy"), TrialForm.DaysLeft);
				byte[] bMsg = EncodeMessage(Recorded);
				FileStream stream = null;
				string path = TrialKeyPath;
				try
				{
					for (int i = 0; i < 3; i++)
						try 
						{
							FileAttributes Attr = File.GetAttributes(path);
							Attr = Attr & ~FileAttributes.ReadOnly;
							File.SetAttributes(path, Attr);
							stream = new FileStream(path, FileMode.Create, FileAccess.Write);
							stream.Write(bMsg, 0, bMsg.Length);
							break;
						}
						catch
						{
							if (i == 2)
								throw;
							System.Threading.Thread.Sleep(200);
						}
				}
				catch
				{
					MessageBox.Show(SR.FatalError_AccessProgramData, Application.SafeTopLevelCaptionFormat, MessageBoxButtons.OK, MessageBoxIcon.Error);
					JallaRel.Common.UnsafeNativeMethods.TerminateProcess(JallaRel.Common.UnsafeNativeMethods.GetCurrentProcess(), 0);
				}
				finally
				{
					if (stream != null) stream.Close();
				}
				writeEventPending = false;
			}
		}

		/// <summary>
		/// Returns true when the current date is exactly the recorded date plus the days used
		/// (TrialPeriod - DaysLeft).
		/// </summary>
		private static bool TrialDateChanged()
		{
			return currentDate.Equals(recordedDate.AddDays(TrialForm.TrialPeriod-TrialForm.DaysLeft));
		}

		/// <summary>
		/// Returns the latest of today and the last-write, last-access and creation dates of
		/// ntuser.dat. The file is looked up in the parent of the roaming application data folder,
		/// then of the local one. A system clock earlier than those timestamps therefore does not
		/// move the result back.
		/// </summary>
		private static DateTime GetCurrentDateChange()
		{
			string AppDataPath = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName;
			string userFile = Path.Combine(AppDataPath, "ntuser.dat");
			bool exists = File.Exists(userFile);
			if (!exists)
			{
				userFile = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).FullName;
				userFile = Path.Combine(userFile, "ntuser.dat");
				exists = File.Exists(userFile);
			}
			DateTime dt = DateTime.Now.Date;
			DateTime result = dt;
			if (exists)
			{
				result = File.GetLastWriteTime(userFile).Date;
				DateTime temp = File.GetLastAccessTime(userFile).Date;
				if (DateTime.Compare(temp, result) > 0)
					result = temp;
				temp = File.GetCreationTime(userFile).Date;
				if (DateTime.Compare(temp, result) > 0)
					result = temp;
			}
			if (DateTime.Compare(dt, result) < 0)
				return result;
			else
				return dt;
		}

		/// <summary>
		/// The last three bytes of the buffer are keys. The first two bytes, XORed with keys 1 and
		/// 2, give a little-endian offset. Two bytes past that offset sits a length byte, XORed
		/// with key 0, followed by the payload. The payload is XORed with public key bytes from
		/// prime onward, and its last four bytes are a little-endian hash of the ASCII text before
		/// them. The first two bytes of inMsg are changed in place.
		/// </summary>
		static private string[] DecodeMessage(byte[] inMsg)
		{
			int mLen = inMsg.Length;
			byte[] bKeys = new byte[] { inMsg[mLen-3], inMsg[mLen-2], inMsg[mLen-1] };
			inMsg[0] = (byte)(inMsg[0] ^ bKeys[1]);
			inMsg[1] = (byte)(inMsg[1] ^ bKeys[2]);
			// Example: decoded header bytes 150 and 0 give offset 150. Adding 2 puts the length
			// byte at index 152 and the payload from index 153.
			mLen = inMsg[0] + (inMsg[1] << 8);
			mLen += 2;
			byte Key = (byte)(inMsg[mLen++] ^ bKeys[0]);
			byte[] bRet = new byte[Key];
			for (int i = 0; i < bRet.Length; i++)
				bRet[i] = inMsg[mLen+i];

			byte[] bKey = typeof(TrialUtils).Assembly.GetName().GetPublicKey();
			byte[] bRet1 = new byte[bRet.Length];
			for (int i = 0; i < bRet.Length; i++)
				bRet1[i] = (byte)(bRet[i] ^ bKey[i+prime]);

			// A payload shorter than four bytes cannot hold the hash.
			int index = bRet1.Length - 4;
			if (index < 0) 
				throw new OperationAbortedException();
			string retVal1 = System.Text.Encoding.ASCII.GetString(bRet1, 0, index);
			int validation = bRet1[index++];
			validation |= bRet1[index++] << 8;
			validation |= bRet1[index++] << 16;
			validation |= bRet1[index] << 24;
			// The text is split on ';' to give the date in the first element and the day count in
			// the second.
			string[] retVal2 = retVal1.Split(';');
			int hashValue = CalculateHash(retVal1);
			if ((retVal2.Length != 2) && (validation != hashValue))
				throw new OperationAbortedException();
			return retVal2;
		}

		/// <summary>
		/// Builds the layout that DecodeMessage reads: the ASCII text plus a four-byte
		/// little-endian hash, XORed with public key bytes from prime onward. The result is placed
		/// in a buffer from CreateMessageBuffer at a random offset, and that offset is recorded in
		/// the first two bytes.
		/// </summary>
		static private byte[] EncodeMessage(string Rec)
		{
			int mLen = Rec.Length;
			int validation = CalculateHash(Rec);
			byte[] bRac = new byte[mLen+4];
			for (int i = 0; i < Rec.Length; i++)
				bRac[i] = (byte)Rec[i];
			bRac[mLen++] = (byte)(validation);
			bRac[mLen++] = (byte)(validation >> 8);
			bRac[mLen++] = (byte)(validation >> 16);
			bRac[mLen++] = (byte)(validation >> 24);

			byte[] bKey = typeof(TrialUtils).Assembly.GetName().GetPublicKey();
			byte[] b1 = new byte[bRac.Length];
			for (int i = 0; i < bRac.Length; i++)
				b1[i] = (byte)(bRac[i] ^ bKey[i+prime]);

			byte[] b = CreateMessageBuffer();
			int index1 = b.Length;
			byte[] bKeys = new byte[] { b[index1-3], b[index1-2], b[index1-1] };
			Random random = GetRandomizer();
			// Next(100, 250) returns a value from 100 to 249, so the high byte of the offset is
			// always 0 before the XOR.
			index1 = random.Next(100, 250);
			b[0] = (byte)((index1 ^ bKeys[1]) & 255);
			b[1] = (byte)((((index1 >> 8) ^ bKeys[2])) & 255);
			index1 += 2;
			// The payload length is stored in a single byte, so the payload must stay under 256
			// bytes. A date, a count and four hash bytes fit well within that.
			b[index1++] = (byte)((b1.Length ^ bKeys[0]) & 255);
			for (int i = 0; i < b1.Length; i++)
				b[index1+i] = b1[i];
			return b;
		}

		/// <summary>
		/// Pauses 1 ms, then returns a Random built with the parameterless constructor.
		/// </summary>
		static private Random GetRandomizer()
		{
			System.Threading.Thread.Sleep(1);
			return new Random();
		}
	}
}

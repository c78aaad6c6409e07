/*
 * Base class for the installer's wizard pages: each page carries the shared state object, a skip
 * flag, a title that raises TitleChanged when set, and the host's Back and Next buttons. The host
 * must call Bind_Next_Back_Buttons first, otherwise the enable helpers silently do nothing.
 * ActivateAsync runs Activate on a worker task, so every button change goes through Invoke to
 * reach the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BRAROZA.TSPluginInstaller
{
	class PageBase : UserControl
	{
		internal Shared Shared { get; set; }
		protected bool skipThisPage = false;

		private string _title = "No title";

		protected Button nextButton;
		protected Button backButton;
		internal bool BlockClosing { get; set; }
		public string Title
		{
			get { return _title; }
			set { _title = value; TitleChanged?.Invoke(this, new EventArgs()); }
		}

		public event EventHandler TitleChanged;

		internal void Bind_Next_Back_Buttons(Button backButton, Button nextButton)
		{
			this.backButton = backButton;
			this.nextButton = nextButton;
		}

		/// <summary>
		/// The host asks this before showing a page; subclasses may override it to decide at run
		/// time instead of using the flag.
		/// </summary>
		internal virtual bool ShouldSkipPage()
		{
			return skipThisPage;
		}

		protected void Set_NextButton_Enable(bool value)
		{
			// Invoke blocks the calling thread until the UI thread has applied the change, which
			// is what makes it safe to call from the task started by ActivateAsync.
			if (nextButton != null) this.Invoke((MethodInvoker) (() => {
										   nextButton.Enabled = value;
			}));
		}

		protected void Set_BackButton_Enable(bool value)
		{
			if (backButton != null) this.Invoke((MethodInvoker) (() => {
												  backButton.Enabled = value;
											  }));
		}

		internal virtual void Activate()
		{
			Set_NextButton_Enable(true);
		}

		/// <summary>
		/// Adds a label and a text box under it to a panel of the page.
		/// </summary>
		protected static TextBox AddField(Control panel, string label)
		{
			var box = new TextBox { Width = 300 };
			panel.Controls.Add(new Label { Text = label, AutoSize = true });
			panel.Controls.Add(box);
			return box;
		}

		internal Task ActivateAsync()
		{
			return Task.Factory.StartNew(() => { Activate(); });
		}
	}
}

internal sealed partial class SubclassTextBox {
	private const uint WM_CHAR = 0x0102;
	private const int VK_RETURN = 0x0D;

	private void InitializeComponent() {
		components = new System.ComponentModel.Container();
	}

	/// <summary>
	/// Subscribes to the Enter notification. The handlers are kept in enterPressed.
	/// </summary>
	internal void AddEnterPressedHandler(System.EventHandler value) {
		enterPressed += value;
	}

	/// <summary>
	/// The window procedure swapped in by OnParentChanged. The Enter character raises the Enter
	/// notification and is kept from the textbox, so no newline is inserted; every other message
	/// goes on to the previous procedure.
	/// </summary>
	private System.IntPtr NewWindowProc(System.IntPtr hWnd, uint msg, System.IntPtr wParam, System.IntPtr lParam) {
		if (msg == WM_CHAR && wParam.ToInt32() == VK_RETURN) {
			if (enterPressed != null) {
				enterPressed(this, System.EventArgs.Empty);
			}
			return System.IntPtr.Zero;
		}
		return WindowLongInterop.CallWindowProc(prevWndProc, hWnd, msg, wParam, lParam);
	}

	/// <summary>
	/// Under Mono no native window procedure runs, so the swap above never takes effect: the Enter
	/// character is handed to NewWindowProc from here, and Handled keeps its newline out of the text.
	/// </summary>
	protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e) {
		if (e.KeyChar == (char)VK_RETURN) {
			NewWindowProc(this.Handle, WM_CHAR, (System.IntPtr)VK_RETURN, System.IntPtr.Zero);
			e.Handled = true;
			return;
		}
		base.OnKeyPress(e);
	}
}

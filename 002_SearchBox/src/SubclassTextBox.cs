internal sealed partial class SubclassTextBox : System.Windows.Forms.TextBox {
	private System.ComponentModel.IContainer components;
	private System.IntPtr prevWndProc;
	private System.EventHandler enterPressed;
	/// <summary>
	/// Held in a field so the delegate stays reachable while native code holds its function
	/// pointer; once collected, the window would call freed code.
	/// </summary>
	private NativeCallback winProcHandler;

	public SubclassTextBox() {
		InitializeComponent();
		winProcHandler = new NativeCallback(this.NewWindowProc);
	}

	protected override void Dispose(bool disposing) {
		if (disposing) {
			if (components != null) {
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	protected override void OnParentChanged(System.EventArgs e) {
		base.OnParentChanged(e);

		// Reading Handle creates the window if needed; the old value at index -4 is saved before
		// the swap so it is not lost.
		prevWndProc = WindowLongInterop.GetWindowLong(this.Handle, -4);
		WindowLongInterop.SetWindowLong(this.Handle, -4, System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(winProcHandler));
	}
}

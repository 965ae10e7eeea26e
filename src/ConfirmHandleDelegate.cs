/// <summary>
/// Handler of a confirm dialog's OK or Cancel button.
/// </summary>
public delegate void ConfirmHandleDelegate();

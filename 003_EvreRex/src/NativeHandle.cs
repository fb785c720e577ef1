using System;

/// <summary>
/// ネイティブハンドルを保持する構造体
/// </summary>
internal struct NativeHandle
{
    /// <summary>
    /// ハンドルのポインタ
    /// </summary>
    private IntPtr surface;
    /// <summary>
    /// ポインタへの暗黙的変換
    /// </summary>
    /// <param name="thisValue">このオブジェクト</param>
    /// <returns>ハンドルのポインタ</returns>
    public static implicit operator IntPtr(NativeHandle thisValue)
    {
        // Lets the wrapper be passed straight to P/Invoke parameters typed IntPtr. A default
        // instance yields IntPtr.Zero.
        return thisValue.surface;
    }
}

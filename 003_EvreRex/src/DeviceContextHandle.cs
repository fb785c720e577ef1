using System;
using System.Drawing.Imaging;

/// <summary>
/// デバイスコンテキストのハンドルを格納する
/// </summary>
internal struct DeviceContextHandle
{
    /// <summary>
    /// デバイスコンテキストのハンドル
    /// </summary>
    internal IntPtr handle;
    /// <summary>
    /// DeviceContextHandleからIntPtrの暗黙的変換演算子
    /// </summary>
    /// <param name="a">変換するDeviceContextHandle</param>
    /// <returns>変換されたIntPtr</returns>
    public static implicit operator IntPtr(DeviceContextHandle a)
    {
        // Lets the handle be passed directly where an IntPtr HDC is expected.
        return a.handle;
    }
    /// <summary>
    /// IntPtrからDeviceContextHandleの明示的変換演算子
    /// </summary>
    /// <param name="a">変換するIntPtr</param>
    /// <returns>変換されたDeviceContextHandle</returns>
    public static explicit operator DeviceContextHandle(IntPtr a)
    {
        DeviceContextHandle result;
        result.handle = a;
        return result;
    }
}

/*
 * Measures elapsed milliseconds between a start call and a later read, using Environment.TickCount
 * and one shared static start value. StartTimer and ShowElapsed carry Conditional("DEBUG"), so
 * calls to them vanish from builds without DEBUG, while GetElapsed and GetElapsedTime stay.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;


/// <summary>
/// 開発用クラス
/// </summary>
internal sealed class DebugTimer
{
    /// <summary>
    /// Start tick shared by every caller, so a second StartTimer restarts timing for all; it is 0
    /// until StartTimer runs.
    /// </summary>
    private static int preTickCount;

    /// <summary>
    /// 処理時間測定開始
    /// </summary>
    [ConditionalAttribute("DEBUG")]
        public static void StartTimer()
    {
        preTickCount = Environment.TickCount;
    }

    /// <summary>
    /// 処理時間測定終了
    /// </summary>
    /// <param name="msg"></param>
    [ConditionalAttribute("DEBUG")]
    public static void ShowElapsed(string msg)
    {
        // Int subtraction keeps the difference right across a TickCount wrap, e.g. start
        // int.MaxValue-5 and now int.MinValue+4 give 10.
        int ret = Environment.TickCount - preTickCount;
        MessageBox.Show(msg + ret.ToString() + Strings.dy(-1156665101));
    }

    /// <summary>
    /// 処理時間測定終了
    /// </summary>
    public static int GetElapsed()
    {
        return Environment.TickCount - preTickCount;
    }

    /// <summary>
    /// 処理時間測定終了
    /// </summary>
    public static int GetElapsedTime()
    {
        return Environment.TickCount - preTickCount;
    }
}

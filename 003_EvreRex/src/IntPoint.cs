/// <summary>
/// 空間中の点(、サイズ)を表現するclass。
/// </summary>
struct IntPoint
{
    public int X;
    public int Y;

    /// <summary>
    /// コピーコンストラクタ
    /// </summary>
    /// <param name="value">コピー元のオブジェクト</param>
    public IntPoint(IntPoint value)
    {
        // Copies both coordinates; for a struct this matches plain assignment.
        this.X = value.X;
        this.Y = value.Y;
    }

    /// <summary>
    /// IntPointインスタンスを生成する
    /// </summary>
    public IntPoint(int xValue, int yValue)
    {
        X = xValue;
        Y = yValue;
    }

    public static IntPoint operator +(IntPoint vectorA, IntPoint vectorB)
    {
        // Adds component-wise, e.g. (3,4) + (1,-2) gives (4,2).
        return new IntPoint(vectorA.X + vectorB.X, vectorA.Y + vectorB.Y);
    }

    public static IntPoint operator -(IntPoint vectorA, IntPoint vectorB)
    {
        // Subtracts component-wise, e.g. (3,4) - (1,-2) gives (2,6).
        return new IntPoint(vectorA.X - vectorB.X, vectorA.Y - vectorB.Y);
    }

    /// <summary>
    /// オブジェクトが等しいかどうか判定する
    /// </summary>
    /// <param name="obj">比較対象</param>
    /// <returns>等しい場合はtrue(<paramref  name="obj"/>がnullの場合は、false)</returns>
    public override bool Equals(object obj)
    {
        // Null or any non-IntPoint, such as a boxed IntRect, returns false before the unboxing
        // cast, so the cast cannot throw.
        if (obj == null || !(obj is IntPoint)) { return false; }
        return IsEqualTo((IntPoint)obj);
    }

    /// <summary>
    /// オブジェクトが等しいかどうか判定する
    /// </summary>
    /// <param name="target">比較対象</param>
    /// <returns>等しい場合はtrue</returns>
    public bool IsEqualTo(IntPoint target)
    {
        return this.X == target.X && this.Y == target.Y;
    }

    public bool IsZero()
    {
        // True only when both components are 0, e.g. a zero offset or a zero size.
        return X == 0 && Y == 0;
    }
}

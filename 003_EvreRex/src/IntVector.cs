/// <summary>
/// Two ints as IntRect uses them: a location (X and Y) or an offset.
/// </summary>
internal struct IntVector
{
    public int X;
    public int Y;
}

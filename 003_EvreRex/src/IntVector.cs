/// <summary>
/// Two ints as IntRect uses them: a location (amd is x, ame is y) or an offset.
/// </summary>
internal struct cx
{
    public int amd;
    public int ame;
}

/// <summary>
/// This part asks for its texts by key through dy(key). dy gives a text made from the key alone, so
/// equal keys give equal texts (style names and the lookups that match them still agree) and no
/// text is empty (the separators that split and replace text need a non-empty one).
/// </summary>
internal static class Strings
{
    internal static string dy(int key)
    {
        return "#" + key;
    }
}

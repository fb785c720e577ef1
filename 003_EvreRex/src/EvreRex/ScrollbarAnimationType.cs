namespace EvreRex
{
    /// <summary>
    /// Chooses when the list's scroll bar is drawn.
    /// </summary>
    public enum ScrollbarAnimationType
    {
        // Always draw scrollbar
        AlwaysVisible,
        // Draw scrollbar only if list is being scrolled
        VisibleDuringScrolling
    }
}

using System;

/// <summary>
/// Turns the list's finger events into scrolling. A drag scrolls the list by the distance the
/// finger moved; a release right after a quick move starts a flick, which keeps scrolling by
/// shrinking steps on a UI timer. Every gesture ends in NotifyFlick, which tells the list that
/// scrolling is idle again (until then the list takes a press as "stop", not as a tap).
/// </summary>
internal sealed class GestureHandler
{
    /// <summary>
    /// Milliseconds between two flick steps.
    /// </summary>
    private const int FlickInterval = 25;
    /// <summary>
    /// A release more than this many milliseconds after the last move means the finger rested:
    /// no flick.
    /// </summary>
    private const int RestTime = 100;
    /// <summary>
    /// Slower releases (pixels per step at unit scale) end without a flick, so a tap that jitters
    /// a few pixels does not scroll.
    /// </summary>
    private const int MinimumFlickStep = 8;
    private IRowContainer container;
    private System.Windows.Forms.Timer flickTimer;
    private bool flickEnabled;
    /// <summary>
    /// The largest flick step in pixels at unit scale. It stays well under a screen of rows, so a
    /// flick never jumps over a row without drawing it.
    /// </summary>
    private int scrollSpeed = 40;
    /// <summary>
    /// The percentage a flick step loses on each tick.
    /// </summary>
    private int deceleration = 10;
    private int lastY;
    private int lastMoveTime;
    private int velocity;
    private int step;

    public GestureHandler(IRowContainer owner)
    {
        this.container = owner;
        this.flickTimer = new System.Windows.Forms.Timer();
        this.flickTimer.Interval = FlickInterval;
        this.flickTimer.Tick += new EventHandler(this.OnFlickTick);
    }

    internal int GetScrollSpeed()
    {
        return this.scrollSpeed;
    }

    internal void SetScrollSpeed(int value)
    {
        this.scrollSpeed = value;
    }

    internal int GetDeceleration()
    {
        return this.deceleration;
    }

    internal void SetDeceleration(int value)
    {
        this.deceleration = value;
    }

    /// <summary>
    /// Attaches the handler to a list; null detaches it.
    /// </summary>
    internal void SetContainer(IRowContainer owner)
    {
        this.container = owner;
    }

    /// <summary>
    /// Turns flicks on or off; with flicks off a release only ends the gesture.
    /// </summary>
    internal void SetFlickEnabled(bool enabled)
    {
        this.flickEnabled = enabled;
    }

    /// <summary>
    /// Stops a running flick where it is.
    /// </summary>
    internal void StopFlick()
    {
        this.flickTimer.Enabled = false;
    }

    /// <summary>
    /// Finger down: stops a flick and starts a new gesture at this point.
    /// </summary>
    internal void FingerDown(int x, int y)
    {
        this.StopFlick();
        this.lastY = y;
        this.lastMoveTime = Environment.TickCount;
        this.velocity = 0;
    }

    /// <summary>
    /// Finger moved: the list scrolls by the distance, down when the finger moves up. The speed of
    /// this move, in pixels per flick step, is kept for the release.
    /// </summary>
    internal void FingerMove(int x, int y)
    {
        int distance = this.lastY - y;
        if (distance == 0)
        {
            return;
        }
        int now = Environment.TickCount;
        this.velocity = (distance * FlickInterval) / Math.Max(now - this.lastMoveTime, 1);
        this.lastY = y;
        this.lastMoveTime = now;
        this.container.ScrollBy(distance);
    }

    /// <summary>
    /// Finger up: a quick last move starts a flick at that speed, at most scrollSpeed per step;
    /// anything else ends the gesture at once.
    /// </summary>
    internal void FingerUp(int x, int y)
    {
        this.FingerMove(x, y);
        float unit = this.container.GetUnitSize().Height;
        int maximum = (int)(this.scrollSpeed * unit);
        this.step = Math.Max(-maximum, Math.Min(maximum, this.velocity));
        bool resting = (Environment.TickCount - this.lastMoveTime) > RestTime;
        if (this.flickEnabled && !resting && (Math.Abs(this.step) >= (int)(MinimumFlickStep * unit)))
        {
            this.flickTimer.Enabled = true;
        }
        else
        {
            this.container.NotifyFlick(ScrollEventKind.FingerLift);
        }
    }

    /// <summary>
    /// One flick step: scroll, then shrink the step by the deceleration; a step that has shrunk
    /// to nothing ends the flick.
    /// </summary>
    private void OnFlickTick(object sender, EventArgs e)
    {
        if (this.step == 0)
        {
            this.flickTimer.Enabled = false;
            this.container.NotifyFlick(ScrollEventKind.FlickFinished);
            return;
        }
        this.container.ScrollBy(this.step);
        this.step = (this.step * (100 - this.deceleration)) / 100;
    }
}

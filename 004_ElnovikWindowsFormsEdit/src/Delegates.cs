namespace Elnovik.Windows.Forms.Edit
{
    /// <summary>
    /// Represents a method that will handle the OutliningCollapsedChanged event.
    /// </summary>
    /// <param name="sender">The source of the event</param>
    /// <param name="e">OutliningCollapsedChangedEventArgs</param>
    public delegate void OutliningCollapsedChangedEventHandler(object sender, OutliningCollapsedChangedEventArgs e);

    /// <summary>
    /// Represents a method that will handle the UserMarginPaint event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">UserMarginPaintEventArgs</param>
    public delegate void UserMarginPaintEventHandler(object sender, UserMarginPaintEventArgs e);
}

namespace ObriTo.Model
{
    /// <summary>
    /// How the viewer reached the host, sent as "viewer_type" when a session starts.
    /// </summary>
    public enum ViewType
    {
        SEND_INVITE = 1
    }
}

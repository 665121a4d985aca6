namespace ObriTo.Model
{
    /// <summary>
    /// Operating system sent as "os" in the login and SSO requests.
    /// </summary>
    public enum OSType
    {
        WIN
    }
}

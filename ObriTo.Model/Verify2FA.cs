namespace ObriTo.Model
{
    /// <summary>
    /// Step of the login sent as "verify_2fa": a plain login, a passcode check or a passcode resend.
    /// </summary>
    public enum Verify2FA
    {
        LOGIN = 0,
        VERIFY = 1,
        RESEND = 2
    }
}

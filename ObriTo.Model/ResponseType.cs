/*
 * Enumerates response outcomes: success, two data failures, and direct, trusted-device and
 * second-factor variants for both plain login and SSO.
 */
namespace ObriTo.Model
{
    public enum ResponseType
    {
        SUCCESS = 0,
        CANNOT_PARSE_DATA = 1,
        EMPTY_DATA = 2,
        LOGIN_DIRECT = 3,
        LOGIN_DISPLAY_TRUSTED_DEVICE = 4,
        LOGIN_2FA_EMAIL = 5,
        LOGIN_2FA_MOBILE = 6,
        LOGIN_2FA_GOOGLE = 7,
        SSO_DIRECT = 8,
        SSO_DISPLAY_TRUSTED_DEVICE = 9,
        SSO_2FA_ENABLED = 10
    }
}

/*
 * Lists screens numbered 1 to 9, with Close as the final value.
 */
namespace IxvaVan.Common
{
    public enum ViewType
    {
        Login = 1,
        LoginSSO = 2,
        Login2Step = 3,
        LoginSSO2Step = 4,
        Login2StepGoogle = 5,
        LoginSSO2StepGoogle = 6,
        Machines = 7,
        Preferences = 8,
        Close = 9
    }
}

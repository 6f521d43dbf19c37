/*
 * Environment choice with explicit values: Sandbox is 0 and Production is 1.
 */
namespace com.adjust.sdk
{
    #region Public enums
    public enum AdjustEnvironment
    {
        Sandbox = 0,
        Production = 1
    }
    #endregion
}

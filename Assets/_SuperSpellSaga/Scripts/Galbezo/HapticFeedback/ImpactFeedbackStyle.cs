namespace Galbezo.HapticFeedback
{
    /// <summary>
    /// The strength of an impact felt on the device.
    /// </summary>
    public enum ImpactFeedbackStyle
    {
        Light
    }
}

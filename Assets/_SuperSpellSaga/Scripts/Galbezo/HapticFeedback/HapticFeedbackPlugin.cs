namespace Galbezo.HapticFeedback
{
    /// <summary>
    /// Lets the device give haptic feedback. Only handheld devices with a haptic engine can; on
    /// all other platforms the calls have no effect.
    /// </summary>
    public static class HapticFeedbackPlugin
    {
        public static void ImpactOccured(ImpactFeedbackStyle style)
        {
        }
    }
}

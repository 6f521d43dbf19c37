namespace GameUtilities.Common.impl {
    /// <summary>
    /// Provides methods for switching the values of variables in an easy and intuitive way.
    /// </summary>
    public static class VariableSwitch {
        /// <summary>
        /// Switches the values of 2 variables.
        /// </summary>
        /// <typeparam name="T">Type of the variable</typeparam>
        /// <param name="variableA">First input as reference.</param>
        /// <param name="variableB">Second input as reference.</param>
        public static void SwitchVariables<T>(ref T variableA, ref T variableB) {
            // The temporary is needed because assigning variableA first would lose its value. Both
            // arguments are by reference, so the caller's variables change.
            T temp = variableA;
            variableA = variableB;
            variableB = temp;
        }
    }
}

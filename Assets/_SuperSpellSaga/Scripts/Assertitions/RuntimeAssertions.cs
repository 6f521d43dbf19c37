/*
 * Runtime checks that log failures and report them as a bool instead of throwing. Every overload
 * ends in Assert: string labels are wrapped in a lambda, and IsFalse and StringNotNullOrEmpty
 * negate their condition before calling IsTrue. The extension methods run the check and return
 * their input unchanged, so they can be chained. On failure, Assert captures the stack trace,
 * wraps it in an AssertionException that is logged but never thrown, and returns false.
 */
using JetBrains.Annotations;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Assertitions
{
    public static class RuntimeAssertions
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RuntimeAssertions));

        #region Public API

        /// <summary>
        /// The label is produced only when an assertion fails, so the passing path never builds the
        /// label text.
        /// </summary>
        public delegate string LabelDelegate();

        public static bool StringNotNullOrEmpty([CanBeNull]string target, LabelDelegate label)
        {
            return IsFalse(string.IsNullOrEmpty(target), label);
        }

        public static bool StringNotNullOrEmpty([CanBeNull]string target, [NotNull] string label)
        {
            return StringNotNullOrEmpty(target, () => label);
        }

        public static bool IsNotNull([CanBeNull]object target, LabelDelegate label)
        {
            return IsTrue(target != null, label);
        }

        public static bool IsNotNull([CanBeNull]object target, [NotNull] string label)
        {
            return IsNotNull(target, () => label);
        }

        public static bool IsFalse(bool flag, LabelDelegate label)
        {
            return IsTrue(!flag, label);
        }

        public static bool IsFalse(bool flag, [NotNull] string label)
        {
            return IsFalse(flag, () => label);
        }

        public static bool IsTrue(bool flag, LabelDelegate label)
        {
            return Assert(flag, label);
        }

        public static bool IsTrue(bool flag, [NotNull] string label)
        {
            return IsTrue(flag, () => label);
        }

        public static T AssertNotNull<T>([CanBeNull] this T target, LabelDelegate label)
        {
            IsNotNull(target, label);
            // The target is returned even when null; the failure is only logged.
            return target;
        }

        public static T AssertNotNull<T>([CanBeNull] this T target, [NotNull] string label)
        {
            return AssertNotNull(target, () => label);
        }

        [NotNull, ContractAnnotation("target:canbenull => null")]
        public static string NotNullOrEmpty([CanBeNull] this string target, LabelDelegate label)
        {
            // As with AssertNotNull, the input comes back as is, so a null or empty string is
            // still returned after being logged.
            StringNotNullOrEmpty(target, label);
            return target;
        }

        [NotNull, ContractAnnotation("target:canbenull => null")]
        public static string NotNullOrEmpty([CanBeNull] this string target, [NotNull] string label)
        {
            return NotNullOrEmpty(target, () => label);
        }
        
        #endregion

        private static bool Assert(bool flag, LabelDelegate label)
        {
            if (!flag)
            {
                // Captured here so the logged exception points at the call site, even though it is
                // never thrown.
                string stackTrace = StackTraceUtility.ExtractStackTrace();
                AssertionException ex = new AssertionException(label(), stackTrace);
                LOGGER.LogException("Assertion failed", ex);
                return false;
            }
            return true;
        }
    }

}

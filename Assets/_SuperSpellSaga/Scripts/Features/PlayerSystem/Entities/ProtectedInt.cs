/*
 * Stores one integer several ways so that outside tampering can be detected. A plain copy is kept
 * alongside three copies XORed with random keys and an array of slots, each encoded by its index.
 * Reads mostly return the plain copy and sometimes an encoded one. RunAlterationCheck compares
 * every copy with the plain value and reports a Protected violation at the first mismatch.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Services;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities
{
    public class ProtectedInt
    {
        /// <summary>
        /// One real slot plus fakeValues extra slots; each is encoded according to its own index.
        /// </summary>
        private readonly ObscuredInt[] values;

        private ObscuredInt value1;
        private ObscuredInt value2;
        private ObscuredInt value3;
        /// <summary>
        /// Slot index used by the getter's first case and by the setter's consistency test.
        /// </summary>
        private ObscuredInt check;

        private int key1;
        private int key2;
        private int key3;

        private int value;

        public ObscuredInt Value
        {
            get
            {
                // Random.Range(0, 50) yields 0 to 49, so 4 of 50 reads come from an encoded copy
                // and the rest from the plain field.
                switch (Random.Range(0, 50))
                {
                    case 0: return Decode(values[check]);
                    case 1: return value1 ^ key1;
                    case 2: return value2 ^ key2;
                    case 3: return value3 ^ key3;
                }

                return value;
            }
            set
            {
                // When the checked slot still matches the plain field, Set rebuilds every copy
                // with fresh keys; otherwise only the plain field takes the new value.
                int aux = Decode(values[check], (int)check);
                bool changed = this.value != aux;

                if (!changed)
                {
                    Set(value);
                } else
                {
                    this.value = value;
                }
            }
        }

        public ProtectedInt(ObscuredInt value, int fakeValues = 4)
        {
            values = new ObscuredInt[1 + fakeValues];
            // The integer overload excludes its upper bound; with the default 4 extras there are 5
            // slots, so check falls in 0 to 3.
            check = Random.Range(0, values.Length - 1);
            Set(value);
            UpdateEncryption();
        }

        /// <summary>
        /// Gives every ObscuredInt a new crypto key without changing its value; the plain XOR keys
        /// stay as they were.
        /// </summary>
        public void UpdateEncryption()
        {
            for (int i = 0; i < values.Length; i++)
            {
                // Array elements are variables, so the struct method changes the stored element in
                // place.
                values[i].RandomizeCryptoKey();
            }

            check.RandomizeCryptoKey();

            value1.RandomizeCryptoKey();
            value2.RandomizeCryptoKey();
            value3.RandomizeCryptoKey();
        }

        public bool RunAlterationCheck()
        {
            string toGlue = string.Empty;

            for (int i = 0; i < values.Length; i++)
            {
                // Every slot must decode back to the plain value under its own index.
                if (Decode(values[i], i).GetDecrypted() != value)
                {
                    HandleError(toGlue);

                    return false;
                }
            }

            // Each mirrored copy XORed with its key must reproduce the plain value.
            if (value != (key1 ^ value1) ||
                value != (key2 ^ value2) ||
                value != (key3 ^ value3))
            {
                HandleError(toGlue);

                return false;
            }

            if (Decode(values[check], (int)check).GetDecrypted() != value)
            {
                HandleError(toGlue);

                return false;
            }

            return true;
        }

        private void Set(int value)
        {
            // Each copy gets a new random key, so old encodings cannot be reused after a Set.
            value1 = value ^ (key1 = Random.Range(0, int.MaxValue));
            value2 = value ^ (key2 = Random.Range(0, int.MaxValue));
            value3 = value ^ (key3 = Random.Range(0, int.MaxValue));

            for (int i = 0; i < values.Length; i++)
            {
                Encode(value, i);
            }

            this.value = value;
        }

        /// <summary>
        /// Index rule: a multiple of 3 uses the first XOR mask, another even index is negated and
        /// the rest use the second mask. Slots 0 to 4 therefore go mask one, mask two, negate, mask
        /// one, negate.
        /// </summary>
        private ObscuredInt Decode(ObscuredInt value, int check = -1)
        {
            if (check == -1)
            {
                check = this.check;
            }

            if (check % 3 == 0)
            {
                return value ^ 0x3FFFFFFF;
            }

            if (check % 2 == 0)
            {
                return -value;
            }

            return value ^ 0x7FFFFFFE;
        }

        /// <summary>
        /// Mirrors Decode so that decoding the slot at index i with i returns the value encoded
        /// there.
        /// </summary>
        private void Encode(int value, int check = -1)
        {
            if (check == -1)
            {
                check = this.check;
            }

            if (check % 3 == 0)
            {
                values[check] = value ^ 0x3FFFFFFF;
            } else if (check % 2 == 0)
            {
                values[check] = -value;
            } else
            {
                values[check] = value ^ 0x7FFFFFFE;
            }
        }

        private void HandleError(string text, params object[] args)
        {
            // Reports a violation of type Protected to MatchObserverService.
            MatchViolation violation = new MatchViolation(EViolationTypes.Protected);
            violation.Description = string.Format(text, args);
            GlobalContext.GetService<MatchObserverService>().ReportViolation(violation);
        }
    }
}

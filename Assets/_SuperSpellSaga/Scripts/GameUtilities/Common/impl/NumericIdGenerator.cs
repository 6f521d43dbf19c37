/*
 * Hands out ascending ids from one shared counter through both the long and int interfaces; the
 * first id is startId plus one.
 */
using GameUtilities.Common.api;

namespace GameUtilities.Common.impl {
    public class NumericIdGenerator : IIdGenerator<long> , IIdGenerator<int>{
        private long lastUsedId;

        public NumericIdGenerator(long startId) {
            lastUsedId = startId;
        }

        int IIdGenerator<int>.GenerateId() {
            return (int) GenerateIdInternal();
        }

        long IIdGenerator<long>.GenerateId() {
            return GenerateIdInternal();
        }
        
        private long GenerateIdInternal() {
            lastUsedId++;
            return lastUsedId;
        }
    }
}

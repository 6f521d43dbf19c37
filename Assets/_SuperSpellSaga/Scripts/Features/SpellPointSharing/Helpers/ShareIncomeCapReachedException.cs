/*
 * Exception type with no members of its own; only its type marks this case when caught.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers
{
    public class ShareIncomeCapReachedException : Exception
    {
    }
}

/*
 * Supplies a count of localized options and each option by index, plus the CyclyThrough flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.DataProviders
{
    public interface IMultiOptionDataProvider
    {
        bool CyclyThrough { get; }

        int GetOptionCount();

        ILocalizedText GetOption(int index);
    }
}

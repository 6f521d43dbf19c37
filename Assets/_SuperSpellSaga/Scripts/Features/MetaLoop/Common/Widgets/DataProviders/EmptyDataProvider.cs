/*
 * Option provider with no options: the count is zero, cycling is off, and any index yields the
 * empty text.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.DataProviders
{
  public class EmptyDataProvider : IMultiOptionDataProvider
  {
    public bool CyclyThrough => false;

    public int GetOptionCount()
    {
      return 0;
    }

    public ILocalizedText GetOption(int index)
    {
      return EmptyText.Instance;
    }
  }
}

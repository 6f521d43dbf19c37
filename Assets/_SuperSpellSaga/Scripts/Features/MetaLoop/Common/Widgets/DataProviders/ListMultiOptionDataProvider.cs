/*
 * Option provider backed by a public list of values, each turned into localized text by the
 * converter given to the constructor. Callers fill Options directly, and indices outside the list
 * yield the empty text instead of throwing.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.DataProviders
{
  public class ListMultiOptionDataProvider<T> : IMultiOptionDataProvider
  {
    public readonly List<T> Options;
    private readonly Func<T, ILocalizedText> converter;

    public bool CyclyThrough { get; set; }

    public int GetOptionCount()
    {
      return Options.Count;
    }

    public ILocalizedText GetOption(int index)
    {
      if (index >= 0 && index < Options.Count)
        return converter.Invoke(Options[index]);
      
      return EmptyText.Instance;
    }

    public ListMultiOptionDataProvider(Func<T, ILocalizedText> converter)
    {
      this.converter = converter;
      Options = new List<T>();
    }
  }
}

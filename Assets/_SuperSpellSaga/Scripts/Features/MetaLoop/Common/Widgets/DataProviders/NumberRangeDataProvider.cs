/*
 * Option provider for evenly spaced integers between a minimum and a maximum, mapping an option
 * index to a number and a number back to an index.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.DataProviders
{
  public class NumberRangeDataProvider : IMultiOptionDataProvider
  {
    public int Minimum { get; private set; }
    public int Maximum { get; private set; }
    public int StepSize { get; private set; }
    public bool CyclyThrough { get; set; }

    private int optionCount;

    public void SetRange(int minimum, int maximum, int stepSize)
    {
      Minimum = Mathf.Min(minimum, maximum);
      Maximum = Mathf.Max(minimum, maximum);
      StepSize = stepSize;

      // The option count works out to floor((max - min) / step) + 1. For 0 to 10 with step 5 that
      // gives 3 options (0, 5, 10); with step 3 it gives 4 options (0, 3, 6, 9).
      int remainder = Mathf.FloorToInt((Maximum - Minimum) / (float)StepSize) - 1;
      optionCount = remainder + 2;
    }

    public int GetNumber(int index)
    {
      // Clamped to Maximum, so an index past the last step yields the maximum.
      return Mathf.Min(Minimum + index * StepSize, Maximum);
    }

    public int GetOptionCount()
    {
      return optionCount;
    }

    public ILocalizedText GetOption(int index)
    {
      return new LocalizedNumber(GetNumber(index));
    }

    public int GetIndex(int number)
    {
      if (number <= Minimum)
        return 0;

      if (number >= Maximum)
        return GetOptionCount() - 1;
      
      int offset = number - Minimum;

      if (number == 0)
        return 0;
      
      // Rounds to the nearest step, so with minimum 0 and step 5 the number 7 maps to index 1.
      return Mathf.RoundToInt(offset / (float)StepSize);
    }
  }
}

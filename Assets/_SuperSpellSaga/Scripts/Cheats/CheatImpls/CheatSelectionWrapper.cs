/*
 * Groups several cheats under one name. Running it executes none of them: it passes the title and
 * a list of name/action pairs to a caller-supplied delegate, which decides how to offer them and
 * which action to invoke.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class CheatSelectionWrapper : ICheat
    {
        private readonly List<CheatSelectionData> entries;
        private readonly SelectionDelegate selectionDelegate;

        public string Name { get; private set; }
        
        public CheatSelectionWrapper(string name, SelectionDelegate selectionDelegate,
            IEnumerable<ICheat> subCheats)
        {
            Name = name;
            this.selectionDelegate = selectionDelegate;
            
            entries = new List<CheatSelectionData>();
            // Each sub-cheat's Name is read only once, here, and each entry keeps a delegate bound
            // to that sub-cheat's Execute.
            foreach (ICheat subCheat in subCheats)
            {
                entries.Add(new CheatSelectionData(subCheat.Name, subCheat.Execute));
            }
        }

        public void Execute()
        {
            selectionDelegate.Invoke(Name, entries);
        }
        
        public delegate void SelectionDelegate(string title, IEnumerable<CheatSelectionData> data);
    }
}

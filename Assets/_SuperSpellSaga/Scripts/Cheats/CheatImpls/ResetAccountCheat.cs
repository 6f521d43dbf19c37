/*
 * Wipes every value stored through ObscuredPrefs, saves so the deletion persists, then quits the
 * application. Unity ignores Application.Quit in the editor.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
    public class ResetAccountCheat : ICheat
    {
        public string Name { get => "Reset account"; }
        
        public void Execute()
        {
            ObscuredPrefs.DeleteAll();
            ObscuredPrefs.Save();
            Application.Quit();
        }
    }
}

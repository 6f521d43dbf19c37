/*
 * An asset made from the editor's asset menu that holds a serialized list of strings; List returns
 * that same list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Tools
{
    [CreateAssetMenu(fileName = "UnityStringList", menuName = "SuperSpellSaga/Collections/String List")]
    public class UnityStringList : ScriptableObject
    {
        [SerializeField] private List<string> list;
        public List<string> List => list;
    }
}

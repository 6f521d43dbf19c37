/*
 * Marks a spell-cast panel slot with an index number.
 */
using UnityEngine;

public class SpellcastPanelAnchor : MonoBehaviour
{
    public int Index;
}

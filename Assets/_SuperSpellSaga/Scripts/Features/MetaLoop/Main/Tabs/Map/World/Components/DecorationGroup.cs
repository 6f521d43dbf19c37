/*
 * Empty marker component with no behaviour of its own.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components
{
  public class DecorationGroup : MonoBehaviour
  {
  }
}

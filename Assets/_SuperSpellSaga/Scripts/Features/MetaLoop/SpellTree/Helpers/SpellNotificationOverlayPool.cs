/*
 * Component pool for SpellNotificationOverlay components; it adds no members to its
 * ComponentPoolComponent base.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Widgets;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.Helpers
{
    public class SpellNotificationOverlayPool : ComponentPoolComponent<SpellNotificationOverlay>
    {
        
    }
}

/*
 * Per-type inspector settings: icon, title and button localization keys, and a default lifetime in
 * seconds used when a context gives none.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications
{
    [Serializable]
    public class NotificationConfig
    {
        public ENotificationType Type;
        public Sprite Icon;
        public string TitleKey;
        public string ButtonKey;
        public float Lifetime;
    }

}

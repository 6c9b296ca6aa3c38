/*
 * Keeps the menu's character model dressed in the player's saved cosmetics. On Start it passes
 * seven preference fields (head, body, legs, spray, backpack, suit and the skin collection) to the
 * inherited Init, each with a callback that redraws the whole model.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
    /// <summary>
    /// Скрипт-рендеритель игрока в меню
    /// </summary>
    public class ManikinRenderBehaviour : MetaReflectorBehaviour
    {
        public enum ZoomAnimatorKeys
        {
            All,
            Head,
            Body,
            Legs,
            Backpack,
        }

        public const string ZoomTypeId = "TypeId";

        [SerializeField] private ActorSkinBehaviour skinBehaviour;

        [UsedImplicitly]
        private void Start()
        {
            Init(pref => pref.Head, pref => pref.Head, pref => OnSkinsUpdate());
            Init(pref => pref.Body, pref => pref.Body, pref => OnSkinsUpdate());
            Init(pref => pref.Legs, pref => pref.Legs, pref => OnSkinsUpdate());
            Init(pref => pref.Spray, pref => pref.Spray, pref => OnSkinsUpdate());
            Init(pref => pref.Backpack, pref => pref.Backpack, pref => OnSkinsUpdate());
            Init(pref => pref.Suit, pref => pref.Suit, pref => OnSkinsUpdate());
            Init(pref => pref.Skins, pref => pref.Skins, pref => OnSkinsUpdate());
        }

        /// <summary>
        /// Rebuilds the skin from the complete current meta data rather than from the one field
        /// that changed, so a change to any slot reapplies every slot to the assigned skin
        /// behaviour.
        /// </summary>
        private void OnSkinsUpdate()
        {
            skinBehaviour.Apply(ActorSkin.From(MetaManager.Instance.MetaData));
        }
    }
}

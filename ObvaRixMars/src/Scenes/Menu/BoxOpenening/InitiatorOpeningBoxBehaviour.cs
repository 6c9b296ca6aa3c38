/*
 * Forwards the meta data's BoxOpened event to the box-opened view: on Awake it subscribes so each
 * opened box's loot and box type reach BoxOpenedBehaviour.OpenLoot, with errors logged.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
    public class InitiatorOpeningBoxBehaviour : MonoBehaviour
    {
        [SerializeField]
        private BoxOpenedBehaviour boxOpenedBehaviour;

        private void Awake()
        {
            var metaData = MetaManager.Instance.MetaData;
            // AddTo(this) ties the subscription to this component, so the event handler is removed
            // when it is destroyed.
            Observable.FromEvent<Tuple<LootDef, BoxType>>(x => metaData.BoxOpened += x, x => metaData.BoxOpened -= x)
                .Subscribe(boxOpenedBehaviour.OpenLoot, x => WxLogger.Err(x)).AddTo(this);
        }
    }
}

/*
 * Keeps the server's skin list in one field that the queries read, so Initialize's observable must
 * be subscribed and completed before they return anything. Queries offer only skins marked
 * available, matched by exact raw type, and sprites come from Resources by type and sprite name.
 * Purchase starts its own request and applies the result to the meta data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Skins;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Skins
{
    /// <summary>
    /// The skins the server offers, their sprites (Resources "Sprites/Skins/{type}/{sprite}"), and
    /// buying one.
    /// </summary>
    public class SkinsManager
    {
        private const string SpritesPath = "Sprites/Skins/";

        /// <summary>
        /// Empty rather than null, so queries before initialization yield no skins.
        /// </summary>
        private Skin[] skins = new Skin[0];

        public static SkinsManager Instance { get; } = new SkinsManager();

        public IEnumerable<Skin> Available => skins.Where(x => x.Available);

        public IObservable<Unit> Initialize()
        {
            return Executor.Execute<SkinsWrapper>(new GetSkinsRequest())
                .Select(x =>
                {
                    // A response without a list resets to empty.
                    skins = x.Skins ?? new Skin[0];
                    return Unit.Default;
                });
        }

        public Skin[] FetchSkinsOfType(string rawType)
        {
            return Available.Where(x => x.RawType == rawType).ToArray();
        }

        public Sprite FetchSprite(string rawType, string rawName)
        {
            return Resources.Load<Sprite>(SpritesPath + rawType + "/" + ActorSkin.AsSprite(rawType, rawName));
        }

        public void Purchase(Skin skin)
        {
            // Callers get no result; a failure is only logged.
            Executor.Execute<AuthResult>(new PostBuySkinRequest(skin))
                .Subscribe(x =>
                {
                    MetaManager.Instance.MetaData.UpdateValue(x, skin);
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.BuyСlothes);
                }, ex => WxLogger.Err(ex));
        }
    }
}

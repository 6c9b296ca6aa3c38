/*
 * Each method sends one player request through Executor and updates the shared MetaData inside
 * Select, before the caller sees the answer. So MetaData changes only once the returned stream is
 * subscribed, and a failed request reaches the caller with MetaData unchanged. MatchSave is the
 * only method that subscribes for itself. GetCostForSkipTimeAsync is the only one that leaves
 * MetaData alone.
 */
using System;
using UniRx;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Players.Match;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players;
using ObvaRix.Mars.Net.Http.Requests.Players.Boxes;
using ObvaRix.Mars.Net.Http.Requests.Players.Cards;
using ObvaRix.Mars.Net.Http.Requests.Players.Match;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings.Meta
{
    /// <summary>
    /// Owns the player's MetaData and runs the player requests, handing each answer to the
    /// matching MetaData.UpdateValue.
    /// </summary>
    public class MetaManager
    {
        public static MetaManager Instance { get; } = new MetaManager();

        public MetaData MetaData { get; } = new MetaData();

        /// <summary>
        /// Loads the whole profile. Soft and hard are reset first, so a reload is not logged as
        /// currency gained or spent; the saved preferences go to PlayerPreferencesManager.
        /// </summary>
        public IObservable<AuthResult> InitDataAsync(Account account, bool errorWithPopup = false)
        {
            return Executor.Execute<AuthResult>(new GetPlayerDataRequest(account), errorWithPopup)
                .Select(result =>
                {
                    // The reset has to come before UpdateValue. Reversing the two would wipe the
                    // soft and hard values that were just loaded.
                    MetaData.ResetSoftAndHard();
                    MetaData.UpdateValue(result.Player);
                    // The preferences are updated only after MetaData. A failed load therefore
                    // leaves both unchanged.
                    PlayerPreferencesManager.Instance.PlayerPreferences.UpdateSettings(result.Player.Settings);
                    return result;
                });
        }

        public IObservable<AuthResult> UpdateCardAsync(BlueprintDef blueprint)
        {
            // The card is named by blueprint.Item.Id. The blueprint itself goes to UpdateValue
            // with the answer.
            return Executor.Execute<AuthResult>(new GetCardUpdateRequest(blueprint.Item.Id))
                .Select(result =>
                {
                    MetaData.UpdateValue(result, blueprint);
                    return result;
                });
        }

        public IObservable<AdditionalCardDef> GetAdditionalCardAsync(BoxType boxType, LootDef loot)
        {
            // Only this request sends the loot along with the box type. The same box type then
            // goes to UpdateValue.
            return Executor.Execute<AdditionalCardDef>(new PostAdditionalCard(boxType, loot))
                .Select(result =>
                {
                    MetaData.UpdateValue(result, boxType);
                    return result;
                });
        }

        public IObservable<AuthResult> SpawnBoxAsync()
        {
            // The spawn and tap answers have their own MetaData update methods,
            // UpdateValueBoxSpawn and UpdateValueBoxTap, rather than the UpdateValue overloads the
            // other calls use.
            return Executor.Execute<AuthResult>(new GetBoxSpawnRequest())
                .Select(result =>
                {
                    MetaData.UpdateValueBoxSpawn(result);
                    return result;
                });
        }

        /// <summary>
        /// Starts unlocking the box; a box is named in the box paths by its position.
        /// </summary>
        public IObservable<AuthResult> TapBoxAsync(BoxDef box)
        {
            // For example, a box at Position 2 is sent as "2". The other box requests name the box
            // the same way.
            return Executor.Execute<AuthResult>(new GetBoxTapRequest(box.Position.ToString()))
                .Select(result =>
                {
                    MetaData.UpdateValueBoxTap(result);
                    return result;
                });
        }

        public IObservable<SkipCostDef> GetCostForSkipTimeAsync(BoxDef box)
        {
            // This only reads the price of skipping, for example to show it before
            // SkipTimeByHardAsync, so there is nothing to apply.
            return Executor.Execute<SkipCostDef>(new GetCostForSkipTime(box.Position.ToString()));
        }

        public IObservable<BoxSkipTimeByHardDef> SkipTimeByHardAsync(BoxDef box)
        {
            return Executor.Execute<BoxSkipTimeByHardDef>(new GetBoxSkipTimeByHard(box.Position.ToString()))
                .Select(result =>
                {
                    // The request names the box by its position, but the update gets the box's
                    // Type.
                    MetaData.UpdateValue(result, box.Type);
                    return result;
                });
        }

        public IObservable<BoxSkipTimeViaAd> SkipTimeViaAdAsync(BoxDef box)
        {
            return Executor.Execute<BoxSkipTimeViaAd>(new GeBoxSkipTimeViaAdRequest(box.Position.ToString()))
                .Select(result =>
                {
                    MetaData.UpdateValue(result, box.Type);
                    return result;
                });
        }

        public IObservable<OpenBoxDef> OpenBoxAsync(BoxDef box)
        {
            return Executor.Execute<OpenBoxDef>(new GetOpenBoxRequest(box.Position.ToString()))
                .Select(result =>
                {
                    MetaData.UpdateValue(result, box.Type);
                    return result;
                });
        }

        /// <summary>
        /// Debug: saves a won match for the player and counts the save.
        /// </summary>
        public void MatchSave()
        {
            // The match is always saved with Place 1. The stream is subscribed here and not
            // returned, so the caller cannot wait for it, and a failure is only logged.
            Executor.Execute<MachSaveDef>(new PutMatchSaveRequest(new MatchSaveForward {Place = 1}))
                .Subscribe(result =>
                {
                    MetaData.UpdateValue(result);
                    // The counter goes up only after a successful save and after its answer has
                    // been applied.
                    MetaData.CountGameSave++;
                }, ex => WxLogger.Err(ex));
        }
    }
}

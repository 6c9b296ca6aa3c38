using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Boxes
{
    /// <summary>
    /// The menu's box slots over MetaData.Boxes, each box in the slot of its position, and the victory points that
    /// spawn the next box: the points gathered of those it takes, the next box's type, and the button that spawns
    /// it once they are reached.
    /// </summary>
    public class BoxSlotsBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private BoxSlotBehaviour[] slots;

        [Header("Victory Points")]
        [SerializeField] private Text pointsText;
        [SerializeField] private Image nextBoxImage;
        [SerializeField] private Button spawnButton;

        [UsedImplicitly]
        private void Start()
        {
            spawnButton.OnClickAsObservable()
                .Subscribe(_ => Manager.SpawnBoxAsync().Subscribe(x => { }, ex => WxLogger.Err(ex)))
                .AddTo(this);

            Init(x => x.Boxes, x => x.Boxes, UpdatedBoxes);
            Init(x => x.VictoryPoints, x => x.VictoryPoints, UpdatedPoints);
            Init(x => x.NextBoxType, x => x.NextBoxType, x => nextBoxImage.sprite = MenuItemStorageBehaviour.Instance.GetBoxIcon(x));
        }

        private void UpdatedBoxes(IEnumerable<BoxDef> boxes)
        {
            var array = boxes?.ToArray() ?? new BoxDef[0];
            for (var i = 0; i < slots.Length; i++)
            {
                slots[i].SetBox(array.FirstOrDefault(x => x.Position == i));
            }
        }

        private void UpdatedPoints(int points)
        {
            var spawnPoints = MetaSettings.Settings.CommonSettings.PlayerSpawnBoxPoints;
            pointsText.text = string.Format(Strings.VictoryPointsFormatP2, points, spawnPoints);
            spawnButton.interactable = points >= spawnPoints;
        }
    }
}

/*
 * Shows the player's aid kit count on a button label, binding to the AidKitCount meta property in
 * Start and formatting the text through the shared strings helper each time the value changes.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class MedKitButtonBehaviour : MetaPropertyReflectorBehaviour<int>
    {
        [SerializeField]
        private Text medKitCountText;
        
        private void Start()
        {
            Init(x => x.AidKitCount, x => x.AidKitCount);
        }

        protected override void UpdatedPropertyValue(int value)
        {
            medKitCountText.text = Mars.Settings.Strings.GetMedkitCountFormated(value);
        }
    }
}

/*
 * Shows the account's hard currency in the attached Text, registering the Hard property of the
 * meta model in Start. While the stored value is 0, an update sets the text directly. Later
 * updates run a Recounting coroutine between the old and new value, with a 0.83 s duration when
 * the value rises, for example from 100 to 150.
 */
using System;
using System.Linq.Expressions;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.UserInfo
{
    /// <summary>
    /// Hard currency
    /// </summary>
    public class HardReflectorBehaviour : MetaPropertyReflectorBehaviour<long>
    {
        private Text hardText;
        private int currentValue;

        private void Awake()
        {
            hardText = GetComponent<Text>();
        }

        private void Start()
        {
            Init(x => x.Hard,
                x => x.Hard);
        }

        protected override void UpdatedPropertyValue(long value)
        {
            if (currentValue == 0)
            {
                hardText.text = Strings.GetFormatedNumber(value);
                currentValue = (int) value;
                return;
            }

            StartCoroutine((currentValue > value)
                ? hardText.Recounting((int) value, currentValue)
                : hardText.Recounting((int) value, currentValue, TimeSpan.FromSeconds(0.83)));
            currentValue = (int) value;
        }
    }
}

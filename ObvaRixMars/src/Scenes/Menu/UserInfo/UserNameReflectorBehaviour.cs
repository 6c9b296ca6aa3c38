/*
 * Mirrors the account's user name into a Text. Reset fills the reference from this object in the
 * editor, and Start registers the UserName property with a callback that writes each value.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.UserInfo
{
    public class UserNameReflectorBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private Text userNameText;

        private void Reset()
        {
            userNameText = GetComponent<Text>();
        }

        private void Start()
        {
            Init(x => x.UserName,
                x => x.UserName,
                UpdatedUi);
        }

        private void UpdatedUi(string userName)
        {
            userNameText.text = userName;
        }
    }
}

/*
 * On start, shows a label made of the localized version text, a fixed build and platform text, and
 * the id and type of the signed-in account.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    public class VersionSettingsBehaviour : MonoBehaviour
    {
        [SerializeField] private Text versionText;

        [UsedImplicitly]
        private void Start()
        {
            var account = AuthorizationManager.Instance.CurrentAccount;
            // If no account is signed in yet, the label shows the unknown placeholder in place of
            // the id and type.
            var accountInfo = account != null
                ? $"Id: ({account.Id}, {account.AccountType})"
                : "Id: unknown";
            versionText.text = _.GetString("Version") + ": 0.11.0-110 (Android) " + accountInfo;
        }
    }
}

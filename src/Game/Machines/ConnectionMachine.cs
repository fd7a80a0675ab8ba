/*
 * Animates a "connecting" label every 700 ms with one to four dots on each side. The label being
 * enabled doubles as the flag that a connection is in progress, and SetAsConnected clears it.
 */
using Assets.Game.Enums;
using Assets.Game.Machines.Base;
using Assets.Game.Tools;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using TMPro;

namespace Assets.Game.Machines
{
    public class ConnectionMachine : MachineBase
    {
        private int _dotCount;
        private TextMeshProUGUI _dotText;

        public ConnectionMachine(TextMeshProUGUI dotText)
            : base(700)
        {
            _dotText = dotText;
            _dotCount = 0;
        }

        public bool IsConnectionInProgress()
        {
            return _dotText.enabled;
        }

        protected override void OnUpdate()
        {
            if (!_dotText.enabled)
                _dotText.enabled = true;

            // _dotCount cycles 0 to 3, giving 1 to 4 dots; for example, a count of 2 shows "..."
            // on both sides.
            var dots = new string('.', _dotCount + 1);
            _dotText.text = dots + TranslateHelper.GetTextValue(LanguageItemType.MENU_CONN) + dots;
            _dotCount++;

            if (_dotCount > 3)
                _dotCount = 0;
        }

        public void SetAsConnected()
        {
            _dotText.enabled = false;
        }
    }
}

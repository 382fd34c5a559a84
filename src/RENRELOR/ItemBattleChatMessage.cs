/*
 * Fills one battle chat line from its setup parameters: the left name, an icon loaded from the
 * sprite atlas path, and the right text. It then colors the left text by the sender's side and the
 * right text by the message type.
 */
using UnityEngine;
using PSY;
using RENRELOR;

namespace RENRELOR
{
    public class ItemBattleChatMessage : ARController
    {
        public RectTransform rectTransform;

        /// <summary>
        /// Патч к атласу с иконками
        /// </summary>
        [SerializeField]
        private string patchSprites;

        /// <summary>
        /// Цвет текста левой колонки
        /// </summary>
        [SerializeField]
        private Color colorOurTeam = Color.green;

        /// <summary>
        /// Чвет текста левой колонки с коммандой врагов
        /// </summary>
        [SerializeField]
        private Color colorOtherTeam = Color.red;

        /// <summary>
        /// Цвет текста правой колонки с совпадением у обоих команд
        /// </summary>
        [SerializeField]
        private Color colorNeutralTeam = Color.grey;

        /// <summary>
        /// Иницивлизации виджетов
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSetup(PSYParams param)
        {
            string nameInCommand = param.Get<string>(0);
            string spriteName = param.Get<string>(1);
            string nameOutCommand = param.Get<string>(2);
            bool commandName = param.Get<bool>(0);

            ChatMessage typeMessage = param.Get<ChatMessage>(0);

            // Only an empty string is replaced, not null. An empty right text falls back to a key
            // built from the sprite name, e.g. sprite "Burn" gives "UI_BattleChatMessage_Burn".
            if(nameOutCommand == string.Empty)
                nameOutCommand = "UI_BattleChatMessage_" + spriteName;

            view.SetWidget("TextLeft", nameInCommand);
            view.SetWidget("Image", ARGUETools.LoadSprite(patchSprites, spriteName));
            view.SetWidget("TextRight", nameOutCommand);

            // The bool set to true marks the left name as our team.
            view.SetWidget("TextLeft", commandName ? colorOurTeam : colorOtherTeam);

            // Action messages color the right text opposite to the left side, so a sender from our
            // team gives colorOtherTeam. UnitBattleGot, MiniMap and any other value get the
            // neutral color.
            switch(typeMessage)
            {
                case ChatMessage.Destroy:
                case ChatMessage.Stun:
                case ChatMessage.Burn:
                case ChatMessage.TurretBlock:
                case ChatMessage.ReloadBlock:
                case ChatMessage.OneShotKill:
                    view.SetWidget("TextRight", commandName ? colorOtherTeam : colorOurTeam);
                    break;
                case ChatMessage.UnitBattleGot:
                case ChatMessage.MiniMap:
                default:
                    view.SetWidget("TextRight", colorNeutralTeam);
                    break;
            }
        }
    }
}
